/*
 * Top-level game flow machine: Start registers every GameStateType with its state object, relays
 * state-change notices to the static OnGameStateChanged, caches the UI, main and map cameras, and
 * enters SplashScreen. States reach the shared cameras and the match fields through Instance.
 * Unity pause and focus callbacks are routed into handleApplicationPause so an AR narrative can be
 * backgrounded and rebuilt on resume.
 */
using UnityEngine;
using System;

public class GameStateMachine : StateMachine
{
	/// <summary>
	/// Fade length in seconds; SaveSlotSelectState builds its fade transition with it.
	/// </summary>
	public const float STATE_TRANSITION_FADE_TIME = 1.0f;

	public static StateChangeDelegate OnGameStateChanged;

	public tk2dCamera uiCamera;
	public Camera mainCamera;
	public Camera mapCamera;

	public string selectedFile = string.Empty;
	/// <summary>
	/// Read by TacticalState.Enter and passed to Match.LoadMatch together with missionOrigin and
	/// selectedFile.
	/// </summary>
	public DefMatch matchDef;
	public Vector3 missionOrigin;
	/// <summary>
	/// Raised after the base switch has started: with no transition the new state is already
	/// entered, with a fade only the fade-out has begun.
	/// </summary>
	public static Action<int> OnSwitchState;
	
	protected static GameStateMachine mInstance;

	/// <summary>
	/// Set only when the app pauses during ARNarrativeState; consumed by the next resume.
	/// </summary>
	private bool remakeMetaioOnResume = false;

	public static GameStateMachine Instance {
		get {
			if (mInstance == null) {
				mInstance = Create();
			}
			return mInstance;
		}
	}

	public void Start()
	{
		if(mInstance == null) {
			mInstance = this;

			Init(this);
			this.OnStateChange += StateChanged;
			Instance.mainCamera = Camera.main;
			// Needs a GameObject tagged MapCamera in the scene; the map camera stays off until
			// SaveSlotSelectState exits.
			Instance.mapCamera = GameObject.FindWithTag("MapCamera").GetComponent<Camera>();
			Instance.mapCamera.enabled = false;
			Instance.uiCamera = tk2dCamera.Instance;

			// No transition is set yet and the current state is None, so the splash state is
			// entered at once without a fade.
			mInstance.Goto(GameStateType.SplashScreen);
		}
	}
	
	static GameStateMachine Create() {
		GameObject obj = new GameObject("StateMachine");
		GameStateMachine machine = obj.AddComponent<GameStateMachine>();
		return machine;
	}

	static void Init(StateMachine machine) {
		machine.AddState(GameStateType.SplashScreen, new SplashScreenState());
		machine.AddState(GameStateType.AppStartup, new AppStartupState());
		machine.AddState(GameStateType.LocationStartup, new LocationStartupState());
		machine.AddState(GameStateType.TitleScreen, new TitleScreenState());
		machine.AddState(GameStateType.SaveSlotSelect, new SaveSlotSelectState());
		machine.AddState(GameStateType.AreaSelect, new AreaSelectState());
		machine.AddState(GameStateType.MapDownload, new MapDownloadState());
		machine.AddState(GameStateType.Operations, new OperationsState());
		machine.AddState(GameStateType.Tactical, new TacticalState());
		machine.AddState(GameStateType.Dead, new DeadState());
		machine.AddState(GameStateType.Test, new TestState());
		machine.AddState(GameStateType.ARNarrative, new ARNarrativeState());
		machine.AddState(GameStateType.DeviceBeingHacked, new DeviceBeingHackedState());
		machine.AddState(GameStateType.NoGyroWarning, new NoGyroWarningState());
		machine.AddState(GameStateType.ARTestingState, new ARTestingState());
	}

	protected override void switchState( int newState ) {
		base.switchState(newState);
		if(OnSwitchState != null) {
			OnSwitchState(newState);
		}
	}

	void StateChanged(int stateIndex, string stateName)
	{
		if(OnGameStateChanged != null)
		{
			OnGameStateChanged(stateIndex, stateName);
		}
	}
	
	/// <summary>
	/// Only regained focus is forwarded, as a resume; losing focus is left to OnApplicationPause.
	/// </summary>
	public void OnApplicationFocus(bool hasFocus) {
		if(hasFocus) {
			handleApplicationPause(false);
		}
	}
	
	// Used for wait for focus
	public void OnApplicationPause(bool pause) {
		handleApplicationPause(pause);
	}
	
	public void handleApplicationPause(bool pause) {
		if(pause) {	// Entering the matrix
			if(currentState is ARNarrativeState) {
				((ARNarrativeState)currentState).BackgroundARNarrativeState();
				remakeMetaioOnResume = true;
			}
		} else {	// Resuming the app
			if(remakeMetaioOnResume) {
				remakeMetaioOnResume = false;

				// Recreates metaio as Unity and metaio need different variables set to setup for certain things
				if(currentState is ARNarrativeState) {
					// Setup runs 0.1 s later and only if the machine is still in ARNarrativeState
					// at resume.
					this.CallActionDelayed(((ARNarrativeState)currentState).SetupARNarrativeState, .1f);
				}
			}
		}
	}
	
	/// <summary>
	/// Destroys the first SplashQuad found and does nothing when none exists; TitleScreenState
	/// calls it on exit.
	/// </summary>
	internal static void HideSplash() {
		SplashQuad splash = UnityEngine.Object.FindObjectOfType<SplashQuad>();

		if(splash != null) {
			UnityEngine.Object.Destroy(splash.gameObject);
		}
	}
}
