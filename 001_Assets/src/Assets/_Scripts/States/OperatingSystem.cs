using UnityEngine;

// Finds the device's operating system and version (read from the running platform) for the checks that depend on them.
public static class OperatingSystem
{
	public static void FindOperatingSystemAndVersion()
	{
		string os = SystemInfo.operatingSystem;
		Session.Log("Operating system: " + os);
		string[] words = os.Split(' ');
		string version = words.Length > 2 ? words[2] : "?.?";
		if (os.StartsWith("iPhone OS"))
		{
			Constants.IOS_FULL_VERSION = version;
			int.TryParse(version.Split('.')[0], out Constants.IOS_MAJOR_VERSION);
		}
		else if (os.StartsWith("Android OS"))
		{
			Constants.ANDROID_VERSION = version;
		}
	}
}
