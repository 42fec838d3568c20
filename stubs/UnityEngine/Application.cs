// Stand-in for UnityEngine.Application: folders, settings, quit, URL and scene loading through a registry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum SystemLanguage { English = 10, French = 14 }

	public static class Application
	{
		static string sProject, sPersistent, sCache;
		static readonly List<KeyValuePair<string, bool>> sLoads = new List<KeyValuePair<string, bool>>();
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static bool quitRequested;
		public static event Action onQuit;
		public static string openedURL;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying = true; // false while the host runs an editor job
		public static bool isMobilePlatform { get { return false; } }

		public static void SetFolders(string projectFolder, string persistent, string cache)
		{
			sProject = projectFolder;
			sPersistent = persistent;
			sCache = cache;
			Resources.Reset();
		}

		public static string projectFolder
		{
			get
			{
				if (sProject != null) return sProject;
				foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Src() })
					for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (Directory.Exists(Path.Combine(d.FullName, "001_Assets"))) return sProject = Path.Combine(d.FullName, "001_Assets", "src");
				return sProject = Directory.GetCurrentDirectory();
			}
		}
		static string Src([System.Runtime.CompilerServices.CallerFilePath] string f = "") { return f; }
		public static string dataPath { get { return Path.Combine(projectFolder, "Assets"); } }
		public static string persistentDataPath { get { return Folder(ref sPersistent, "persistent"); } }
		public static string temporaryCachePath { get { return Folder(ref sCache, "cache"); } }

		static string Folder(ref string path, string name)
		{
			path = path ?? Path.Combine(Path.GetTempPath(), "unity-standin", name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static void Quit()
		{
			PlayerLoop.Broadcast("OnApplicationQuit");
			quitRequested = true;
			onQuit?.Invoke();
		}

		public static void OpenURL(string url) { openedURL = url; }

		public static bool CanStreamedLevelBeLoaded(string levelName) { return scenes.ContainsKey(levelName); }
		public static void LoadLevel(string name) { sLoads.Add(new KeyValuePair<string, bool>(name, false)); }
		public static void LoadLevelAdditive(string name) { sLoads.Add(new KeyValuePair<string, bool>(name, true)); }

		internal static void EndFrame()
		{
			while (sLoads.Count > 0)
			{
				var load = sLoads[0];
				sLoads.RemoveAt(0);
				if (!scenes.TryGetValue(load.Key, out Action build)) { Debug.LogError("Level '" + load.Key + "' couldn't be loaded because it has not been added to the build settings."); continue; }
				if (!load.Value) PlayerLoop.DestroyRoots(false);
				build?.Invoke();
			}
		}

		internal static void Reset()
		{
			sLoads.Clear();
			scenes.Clear();
			quitRequested = false;
			onQuit = null;
			openedURL = null;
			systemLanguage = SystemLanguage.English;
			targetFrameRate = -1;
			runInBackground = false;
			isPlaying = true;
		}
	}

	// Stand-in for UnityEngine.SystemInfo: the operating system with its version, as the player on this machine names it.
	public static class SystemInfo
	{
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}
}
