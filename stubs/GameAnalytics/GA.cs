// Stand-in for GameAnalytics' error events (GA.API.Error): each event is kept in a list and written to the console's error stream, one line an event.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GA
{
	public static class API
	{
		public static readonly GA_Error Error = new GA_Error();
	}
}

public class GA_Error
{
	public enum SeverityType { error }

	public static readonly List<string> events = new List<string>();

	static GA_Error() { PlayerLoop.OnReset += events.Clear; }

	public void NewErrorEvent(SeverityType severity, string message)
	{
		string e = severity + ": " + message;
		events.Add(e);
		Console.Error.WriteLine("GA error event " + string.Join(" | ", e.Split('\n', StringSplitOptions.RemoveEmptyEntries)));
	}
}
