using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

// The Unity player's part: folders, the scenes the build would hold (as the objects the code finds there),
// the player loop and the player's acts, typed one a line. Tests start the game through this class too.
public static class GameHost
{
	public static TextWriter Out = Console.Out;

	// Sets the stand-in's folders and loads the first scene.
	public static void Boot(string dataFolder)
	{
		Prepare(dataFolder);
		FirstScene();
	}

	// A clean player: saves and caches under dataFolder, the project folder as the working folder, the scenes known.
	public static void Prepare(string dataFolder)
	{
		PlayerLoop.Reset();
		Directory.CreateDirectory(System.IO.Path.Combine(dataFolder, "persistent"));
		Directory.CreateDirectory(System.IO.Path.Combine(dataFolder, "cache"));
		Application.SetFolders(null, System.IO.Path.Combine(dataFolder, "persistent"), System.IO.Path.Combine(dataFolder, "cache"));
		Directory.SetCurrentDirectory(Application.projectFolder);
		Application.scenes["Startup"] = FirstScene;
		Application.scenes["GameStartup"] = GameStartupScene;
	}

	// Scene 1: the splash and the object that holds Startup.
	static void FirstScene()
	{
		GameObject startup = new GameObject("Startup");
		startup.AddComponent<Startup>();
		startup.AddComponent<HandleAndroidObb>();
		new GameObject("SplashQuad").AddComponent<SplashQuad>();
	}

	// "GameStartup": the state machine, the cameras and the audio the code finds there.
	static void GameStartupScene()
	{
		new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
		new GameObject("MapCamera").AddComponent<Camera>().tag = "MapCamera";
		GameObject ui = new GameObject("UICamera");
		ui.tag = "MainUiCamera";
		ui.AddComponent<tk2dCamera>();
		new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
		new GameObject("PlaylistController").AddComponent<DarkTonic.MasterAudio.PlaylistController>();
		new GameObject("GameStateMachine").AddComponent<GameStateMachine>();
	}

	// The match editor's job, as the editor runs it: a layout loaded, a path added from a point to Point Zero, saved as a file
	// (paths and waypoints renamed on the way).
	public static void EditMatch(string match, Vector3 portal, string file)
	{
		Application.isPlaying = false;
		GameStartupScene(); // the match-editing scene: the game's cameras, the match and its bars' panel
		Object.Instantiate(Resources.Load("Match"));
		Object.Instantiate(Resources.Load("UnitHudPanel"));
		MatchMasks.Initialize();
		MatchLayers.Initialize();
		Singleton<DefDataManager>.Instance.Load(false, true);
		MatchManager layout = MatchManager.LoadFromXml(match);
		MatchManager.CreateNewPath(layout, portal);
		layout.SaveAs(file);
	}

	public static Type FindType(string name)
	{
		foreach (Assembly assembly in new[] { Assembly.Load("Assembly-CSharp"), typeof(GameObject).Assembly }) {
			Type type = assembly.GetType(name);
			if (type != null) {
				return type;
			}
		}
		return null;
	}

	static void Log(string line)
	{
		Out.WriteLine(line);
	}

	// Runs one typed line; false once the game has quit.
	public static bool Execute(string line)
	{
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#")) {
			return true;
		}
		string rest = line.Trim().Substring(words[0].Length).Trim();
		switch (words[0]) {
		case "wait":
			PlayerLoop.Run(Number(rest));
			break;
		case "tap":
		case "hold": // hold NAME SECONDS: the finger kept down that long (a salvage button grows while held)
			float held = words[0] == "hold" ? Number(words[words.Length - 1]) : 0f;
			if (held > 0f) {
				rest = rest.Substring(0, rest.LastIndexOf(' '));
			}
			GameObject button = GameObject.Find(rest) ?? Labelled(rest); // a name, the end of a path ("Popup/Bg/Close"), or the button's text
			try {
				if (button == null && GUI.drawn.Contains("[" + rest + "]")) {
					GUI.click = rest; // an OnGUI button: pressed by this frame's OnGUI
				} else if (button == null || !tk2dUIItem.Press(button, held)) {
					Log("no button " + rest);
				}
			} catch (Exception e) { // as Unity logs an exception in a touch's handler and plays on
				UnityEngine.Debug.LogException(e);
			}
			PlayerLoop.Step();
			break;
		case "click":
			Vector3 point = new Vector3(Number(words[1]), Number(words[2]), 0);
			Input.SetMouse(point, true);
			PlayerLoop.Step();
			PlayerLoop.Step(); // a finger stays down a frame or more
			Input.SetMouse(point, false);
			PlayerLoop.Step();
			break;
		case "drag": // drag X1 Y1 X2 Y2: a finger down at one point, moved to the other over ten frames, lifted
			Vector3 from = new Vector3(Number(words[1]), Number(words[2]), 0), to = new Vector3(Number(words[3]), Number(words[4]), 0);
			for (int i = 0; i <= 10; i++) {
				Input.SetMouse(Vector3.Lerp(from, to, i / 10f), true);
				PlayerLoop.Step();
			}
			Input.SetMouse(to, false);
			PlayerLoop.Step();
			break;
		case "scroll": // the mouse wheel turned by this much for a frame
			Input.SetAxis("Mouse ScrollWheel", Number(rest));
			PlayerLoop.Step();
			break;
		case "pinch": // pinch FROM TO: two fingers about the screen's centre, their distance going from one to the other over ten frames
			float start = Number(words[1]), end = Number(words[2]);
			for (int i = 1; i <= 10; i++) {
				float half = Mathf.Lerp(start, end, i / 10f) / 2f, step = (end - start) / 20f; // each finger's move this frame
				Input.ClearTouches();
				Input.AddTouch(new Touch { fingerId = 0, position = new Vector2(Screen.width / 2f - half, Screen.height / 2f), deltaPosition = new Vector2(-step, 0f), phase = TouchPhase.Moved });
				Input.AddTouch(new Touch { fingerId = 1, position = new Vector2(Screen.width / 2f + half, Screen.height / 2f), deltaPosition = new Vector2(step, 0f), phase = TouchPhase.Moved });
				PlayerLoop.Step();
			}
			Input.ClearTouches();
			PlayerLoop.Step();
			break;
		case "key":
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), rest, true);
			Input.SetKey(key, true);
			PlayerLoop.Step();
			Input.SetKey(key, false);
			PlayerLoop.Step();
			break;
		case "gps":
			Input.SetLocation(Number(words[1]), Number(words[2]));
			break;
		case "heading":
			Input.SetHeading(Number(rest));
			break;
		case "tilt": // the device tilted up (positive) or down from level
			Input.SetTilt(Number(rest));
			break;
		case "show":
			Show();
			break;
		case "spawn":
			Type type = FindType(rest);
			if (type == null) {
				Log("no class " + rest);
			} else if (Resources.Load(rest) is GameObject prefab) {
				Object.Instantiate(prefab); // the prefab of that name: the component with the objects its fields are bound to, as a test scene holds them
			} else {
				new GameObject(rest).AddComponent(type);
			}
			PlayerLoop.Step();
			break;
		case "quit":
			Application.Quit();
			break;
		default:
			Log("unknown command " + words[0]);
			break;
		}
		return !Application.quitRequested;
	}

	// The active button that shows this text (buttons of one name, as the match buttons, differ by it).
	static GameObject Labelled(string text)
	{
		tk2dUIItem item = Object.FindObjectsOfType<tk2dUIItem>().FirstOrDefault(i => i.GetComponentInChildren<tk2dTextMesh>() != null && i.GetComponentInChildren<tk2dTextMesh>().text == text);
		return item == null ? null : item.gameObject;
	}

	internal static float Number(string text)
	{
		return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	// What a player would see: the state, then the active texts and buttons.
	public static void Show()
	{
		GameStateMachine machine = Object.FindObjectOfType<GameStateMachine>();
		IState state = machine == null ? null : machine.currentState;
		TacticalStateMachine tactical = Object.FindObjectOfType<TacticalStateMachine>();
		IState inMatch = tactical == null ? null : tactical.currentState;
		Log("time " + Time.time.ToString("0.0") + " state " + (state == null ? "none" : state.GetType().Name) + (inMatch == null ? "" : " " + inMatch.GetType().Name));
		if (Camera.main != null) {
			Log("  camera " + Camera.main.transform.position); // where the map is looked at from
		}
		foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.activeInHierarchy).OrderBy(t => PathOf(t))) {
			Vector3 at = Camera.main == null ? -Vector3.one : Camera.main.WorldToScreenPoint(t.position);
			MatchActor actor = t.GetComponent<MatchActor>();
			Renderer grid = t.GetComponent<Grid>() == null ? null : t.GetComponent<Renderer>();
			if ((actor != null && actor.IsVisible() || grid != null && grid.enabled) && at.z > 0 && at.x >= 0 && at.y >= 0 && at.x <= Screen.width && at.y <= Screen.height) {
				Log("  map " + PathOf(t) + " at " + (int)at.x + " " + (int)at.y + (actor == null || actor.maxHp <= 0f ? "" : " hp " + Mathf.CeilToInt(actor.curHp))); // on the map, where a click reaches it
			}
			tk2dTextMesh text = t.GetComponent<tk2dTextMesh>();
			if (text != null && !string.IsNullOrEmpty(text.text)) {
				Log("  text " + PathOf(t) + ": " + text.text.Replace("\n", " "));
			}
			tk2dUIProgressBar bar = t.GetComponent<tk2dUIProgressBar>();
			if (bar != null) {
				Log("  progress " + PathOf(t) + ": " + Mathf.RoundToInt(bar.Value * 100f) + "%");
			}
			if (t.GetComponent<tk2dUIItem>() != null) {
				tk2dUIToggleButton toggle = t.GetComponent<tk2dUIToggleButton>();
				Log("  button " + PathOf(t) + (toggle == null ? "" : toggle.IsOn ? " (on)" : " (off)"));
			}
		}
		foreach (string drawn in GUI.drawn) { // what OnGUI drew last frame
			Log("  gui " + drawn.Trim().Replace("\n", " "));
		}
	}
}
