using UnityEngine;

// The session log: the last lines of what happened in this run, sent along with every error report, and echoed to the player's log.
public class Session : Singleton<Session>
{
	private const int MAX_LOG_LENGTH = 8000;

	public static string sessionLog = string.Empty;

	public static void Log(string message)
	{
		sessionLog += string.Format("{0:0.0}: {1}\n", Time.realtimeSinceStartup, message);
		UnityEngine.Debug.Log("Session: " + message);
		if (sessionLog.Length > MAX_LOG_LENGTH)
		{
			sessionLog = sessionLog.Substring(sessionLog.Length - MAX_LOG_LENGTH);
		}
	}
}
