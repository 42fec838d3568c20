/*
 * Shows the title screen and decides where a chosen save slot starts: area selection via
 * DeviceBeingHacked when no origin is set, ARNarrative when all cached map atlases exist,
 * otherwise MapDownload. Enter clears leftover operations and map data and installs a fade
 * transition on GameStateMachine. The start button leads to slot selection, whose callback stores
 * nextState, which Update returns on the next frame. Exit undoes the hooks and turns the map and
 * UI cameras back on.
 */
using UnityEngine;
using System;
using System.IO;

public class SaveSlotSelectState : IState
{
	private FadeStateTransition fadeStateTransition;

	/// <summary>
	/// Stays None until a slot is chosen; reset in Exit so a later entry does not leave at once.
	/// </summary>
	private int nextState;
	private TitleScreen mTitleScreen;	// Instance of the title screen.

	public SaveSlotSelectState() {}

	public void Enter( StateMachine runner ) {
		Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive(false);

		Singleton<DragMap>.Instance.OnCancelDrag = handleCancelDrag;

		if(Singleton<Operations>.HasPrivateInstance()) {
			Singleton<Operations>.Instance.ClearOperations();
		}
		if(Singleton<ClandestineMap>.Instance.currentAtlas != null) {
			Singleton<ClandestineMap>.Instance.currentAtlas.Dispose();
			Singleton<ClandestineMap>.Instance.HideAllMapLayers();
		}

		Singleton<ClandestineMap>.Instance.needsAreaSelection = false;

		// Spawn a titlescreen.
		GameObject titleScreenObj = UnityEngine.Object.Instantiate(Resources.Load("tk2dCameraTitleScreen")) as GameObject;
		mTitleScreen = titleScreenObj.GetComponent<TitleScreen>();
		mTitleScreen.OnStartGameClicked += StartGameClicked;
		
		// Initialize state transition values
		if (fadeStateTransition == null) {
			// Created once per state object and reused on later entries; from here on every
			// GameStateMachine switch fades.
			fadeStateTransition = new FadeStateTransition(GameStateMachine.STATE_TRANSITION_FADE_TIME);
		}
		

		GameStateMachine.Instance.SetTransition(fadeStateTransition);
	}

	bool handleCancelDrag() {
		return true;
	}
	
	void StartGameClicked() {
		if(Singleton<PlayerDataManager>.Instance.anySaveFileHasBeenUsed) {
			PopupDataChooseSaveFile modal = new PopupDataChooseSaveFile(handleSaveFileSelected);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupChooseSaveFile>(modal, true, 0.9f);
		} else {
			// With no save used yet, slot 0 is selected without a popup.
			PopupChooseSaveFile.ProcessSaveFileSelected(0);
			handleSaveFileSelected();
		}
	}

	/// <summary>
	/// True only when the operations atlas and one atlas per mission def for the active slot are
	/// all in temporaryCachePath. Example: slot 2 with three mission defs needs operations_2.atl,
	/// mission1_2.atl, mission2_2.atl and mission3_2.atl; the first missing file gives false.
	/// </summary>
	bool HasAllMapTiles() {
		bool hasAllTiles = true;
		int saveIndex = Singleton<PlayerDataManager>.Instance.activeSaveGameIndex;

		string atlasName = "operations_" + saveIndex + ".atl";

		if(File.Exists(Application.temporaryCachePath + "/" + atlasName)) {
			for(int i = 0; i < Singleton<DefDataManager>.Instance.GetMissionDefs().Count; i++) {
				atlasName = "mission" + (i + 1) + "_" + saveIndex + ".atl";
				
				if(!File.Exists(Application.temporaryCachePath + "/" + atlasName)) {
					hasAllTiles = false;
					break;
				}
			}
		} else {
			hasAllTiles = false;
		}

		return hasAllTiles;
	}

	bool HasSelectedOrigin() {
		DataLocation location = Singleton<PlayerDataManager>.Instance.GetLocationData();
		return location.isOriginSet;
	}

	void handleSaveFileSelected() {
		EventManager.TriggerGlitchiness(true);

		if(!HasSelectedOrigin()) {
			Singleton<ClandestineMap>.Instance.needsAreaSelection = true;
			nextState = GameStateType.DeviceBeingHacked;
		} else if (HasAllMapTiles()) {
			nextState = GameStateType.ARNarrative;
		} else {
			nextState = GameStateType.MapDownload;
		}
	}

	//on exit
	public void Exit()
	{
		Singleton<DragMap>.Instance.OnCancelDrag = null;
		mTitleScreen.OnStartGameClicked -= StartGameClicked;
		GameObject.Destroy(mTitleScreen.gameObject);
		GameStateMachine.Instance.mainCamera.gameObject.SetActive(true);
		Singleton<Operations>.Instance.gameObject.SetActive(true);	// Turn on the AR prompt
		GameStateMachine.Instance.uiCamera.enabled = true;
		GameStateMachine.Instance.mapCamera.enabled = true;
		nextState = GameStateType.None;
		DarkTonic.MasterAudio.PlaylistController.Instances[0].ChangePlaylist( "Operations", true );
	}

	public int Update( float delta ) {
		if(nextState != GameStateType.None) {
			return nextState;
		}

		return GameStateType.None;
	}
}
