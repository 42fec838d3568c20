// Stand-in for UnityEngine.Debug: log lines go to the onLog event (the host prints them), else to the console.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static event Action<string, LogType> onLog;
		public static bool isDebugBuild;

		static void Write(string message, LogType type)
		{
			if (onLog != null) onLog(message, type);
			else Console.WriteLine(type + ": " + message);
		}

		public static void Log(object message, Object context = null) { Write(message + "", LogType.Log); }
		public static void LogWarning(object message, Object context = null) { Write(message + "", LogType.Warning); }
		public static void LogError(object message, Object context = null) { Write(message + "", LogType.Error); }
		public static void LogException(Exception exception, Object context = null) { Write(exception + "", LogType.Exception); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) { }
		public static void Break() { }
	}
}
