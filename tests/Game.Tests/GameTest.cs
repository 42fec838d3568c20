using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnitySlippyMap;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from a reset stand-in, with its saves and caches in a folder of its own.
public abstract class GameTest : IDisposable
{
	protected readonly string dataFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "clandestine-test-" + Guid.NewGuid().ToString("N"));

	protected WebServer server;
	static string sAtlases; // the atlases the first save that reached operations cached, as every such save caches them

	protected GameTest()
	{
		// The same random draws each run (UnityEngine.Random's stand-in reads the seed): a Navita's random offset may put it
		// in front of what a test aims at, as a Binder in the reticule takes the laser meant for the portal behind it.
		Environment.SetEnvironmentVariable("UNITY_RANDOM_SEED", "13");
		GameHost.Prepare(dataFolder);
		// The game's statics as a new launch of the player has them (an earlier test's game may have left them set).
		DragMap.cameraMoving = false;
		GameSaveManager.SAVES_DISABLED_DUE_TO_NO_DISK_SPACE = false;
		WaveManager.strengthMultiplier = 1f;
		Match.currentDifficulty = 1;
		// No handler on the game's static events (a tutorial left running keeps its own there, as the earlier game left it).
		foreach (Type type in new[] { typeof(EventManager), typeof(TutorialManager) }) {
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)) {
				if (typeof(Delegate).IsAssignableFrom(field.FieldType)) {
					field.SetValue(null, null);
				}
			}
		}
	}

	// Runs the acts and returns what the host printed (the show lines).
	protected string Play(params string[] acts)
	{
		var printed = new StringWriter();
		TextWriter console = GameHost.Out;
		GameHost.Out = printed;
		try {
			foreach (string act in acts) {
				GameHost.Execute(act);
			}
		} finally {
			GameHost.Out = console;
		}
		return printed.ToString();
	}

	// A launch as the host does it: the first scene, the device's first fix, then ten seconds.
	protected string Launch()
	{
		GameHost.Boot(dataFolder);
		return Play("gps 45.5017 -73.5673", "wait 10", "show");
	}

	// The tile setting pointed at a free loopback port (where nothing listens until a server is started there).
	protected static string FreeAddress()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return OSMTileLayer.TileServer = "http://127.0.0.1:" + port + "/";
	}

	// A save that reached operations, as the game leaves it after the new game: slot 1 used, its origin at the device, the intro
	// video, the AR intro and the operations intro seen; then a launch, slot 1 picked, its atlases from the tile server stand-in
	// (the first time; then from the cache, where the game keeps them).
	protected void ReachOperations()
	{
		server = new WebServer(FreeAddress());
		Launch();
		PlayerDataManager pdm = Singleton<PlayerDataManager>.Instance;
		PopupChooseSaveFile.ProcessSaveFileSelected(0);
		pdm.gameOriginLLA = LocationService.Instance.deviceLLA;
		pdm.SetGameOriginSelected();
		pdm.SetFlag(FlagType.INTRO_CLANDESTINE_VIDEO);
		pdm.SetFlag(FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE);
		pdm.SetFlag(FlagType.OPERATIONS_INTRO);
		pdm.SaveData();
		if (sAtlases != null) {
			foreach (string atlas in Directory.GetFiles(sAtlases)) {
				File.Copy(atlas, System.IO.Path.Combine(Application.temporaryCachePath, System.IO.Path.GetFileName(atlas)));
			}
		}
		Play("tap StartGame", "wait 1", "tap SaveSlot1", "wait 30");
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);
		if (sAtlases == null) {
			sAtlases = Directory.CreateDirectory(System.IO.Path.Combine(dataFolder + "-atlases")).FullName;
			foreach (string atlas in Directory.GetFiles(Application.temporaryCachePath)) {
				File.Copy(atlas, System.IO.Path.Combine(sAtlases, System.IO.Path.GetFileName(atlas)));
			}
		}
	}

	// Match 1's chain as the player builds it, the dev key Z for each pulsar: at (35, 35), (80, 25), (110, 55), each touching the
	// last, with the time to earn the energy for the next; the third sees the portal at (109, 109).
	protected static readonly string[] ChainToMatchOnesPortal = { "key Z", "wait 0.5", "click 808 462", "wait 30", "key Z", "wait 0.5", "click 1032 417", "wait 30", "key Z", "wait 0.5", "click 1148 547", "wait 25" };

	public void Dispose()
	{
		if (server != null) {
			server.Stop();
		}
		PlayerLoop.Reset();
		Directory.Delete(dataFolder, true);
	}
}
