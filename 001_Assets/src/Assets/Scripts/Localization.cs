using System.Collections.Generic;
using UnityEngine;

// The game's texts: one Resources/Localization/<language>.txt a language, one KEY=text a line.
public static class Localization
{
	private static string mLanguage = "English";
	private static Dictionary<string, string> mStrings;

	public static string language
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			mStrings = new Dictionary<string, string>();
			TextAsset asset = Resources.Load("Localization/" + value) as TextAsset;
			if (asset == null)
			{
				Debug.LogError("Localization: no strings for language " + value);
				return;
			}
			foreach (string line in asset.text.Split('\n'))
			{
				int i = line.IndexOf('=');
				if (i > 0)
				{
					mStrings[line.Substring(0, i)] = line.Substring(i + 1).TrimEnd('\r');
				}
			}
		}
	}

	private static Dictionary<string, string> strings
	{
		get
		{
			if (mStrings == null)
			{
				language = mLanguage;
			}
			return mStrings;
		}
	}

	public static bool Exists(string key)
	{
		return strings.ContainsKey(key);
	}

	public static bool Exists(string format, params object[] args)
	{
		return Exists(string.Format(format, args));
	}

	public static string Get(string key)
	{
		string text;
		if (strings.TryGetValue(key, out text))
		{
			return text;
		}
		UnityEngine.Debug.LogWarning("Localization: missing key " + key);
		return key;
	}

	public static string Get(string format, params object[] args)
	{
		return Get(string.Format(format, args));
	}
}
