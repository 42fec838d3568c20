using System;
using System.IO;
using UnityEngine;

// dotnet run --project host [-- --data FOLDER] [--script FILE] [--gps LAT,LON] [--tiles URL]
// dotnet run --project host -- --parse-defs   (the editor job: writes def_data.bytes again from defdata.xml)
// dotnet run --project host -- --edit-match MATCH X Z FILE   (the match editor: MATCH's layout with a new path from X,Z, saved as FILE)
// Reads the player's acts from standard input (or the script), one a line: wait, tap, click, drag, scroll, pinch, key, gps, heading, tilt, show, spawn, quit.
public static class Program
{
	public static int Main(string[] args)
	{
		string data = Environment.GetEnvironmentVariable("CLANDESTINE_DATA") ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "clandestine-host");
		TextReader input = Console.In;
		string gps = "45.5017,-73.5673";
		UnitySlippyMap.OSMTileLayer.TileServer = "http://127.0.0.1:8765/";
		bool tiles = false;
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--data") {
				data = args[i + 1];
			} else if (args[i] == "--script") {
				input = new StreamReader(args[i + 1]);
			} else if (args[i] == "--gps") {
				gps = args[i + 1];
			} else if (args[i] == "--tiles") {
				UnitySlippyMap.OSMTileLayer.TileServer = args[i + 1];
				tiles = true;
			}
		}
		WWW.outsideHosts = UnitySlippyMap.OSMTileLayer.TileServer; // requests for outside hosts (the analytics ping) go to the server stand-in too
		UnityEngine.Debug.onLog += (message, type) => Console.WriteLine(type + ": " + OneLine(message));
		int edit = Array.IndexOf(args, "--edit-match");
		if (edit >= 0) {
			GameHost.Prepare(data);
			GameHost.EditMatch(args[edit + 1], new Vector3(GameHost.Number(args[edit + 2]), 0f, GameHost.Number(args[edit + 3])), System.IO.Path.GetFullPath(args[edit + 4]));
			return 0;
		}
		if (Array.IndexOf(args, "--parse-defs") >= 0) {
			GameHost.Prepare(data);
			Singleton<DefDataManager>.Instance.ParseXmlDefData();
			return 0;
		}
		WebServer.onLog = Console.WriteLine;
		if (!tiles) {
			try {
				new WebServer(UnitySlippyMap.OSMTileLayer.TileServer);
			} catch (System.Net.HttpListenerException) { // another host on this machine serves that address already
				Console.WriteLine("WebServer: " + UnitySlippyMap.OSMTileLayer.TileServer + " is served already");
			}
		}
		GameHost.Boot(data);
		GameHost.Execute("gps " + gps.Replace(',', ' '));
		PlayerLoop.Step();
		string line;
		while ((line = input.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			if (!GameHost.Execute(line)) {
				break;
			}
		}
		return 0;
	}

	// One line an event: an exception's message and the game's line that raised it.
	static string OneLine(string message)
	{
		string[] lines = message.Split('\n');
		string at = Array.Find(lines, l => l.Contains("/001_Assets/") || l.Contains("/002_part/"));
		return lines[0].Trim() + (lines.Length > 1 && at != null ? " (" + at.Trim() + ")" : "");
	}
}
