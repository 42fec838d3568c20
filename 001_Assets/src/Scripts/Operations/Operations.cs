/*
 * Runs the operations map: it builds or restores the mission and match markers, keeps their
 * visibility in step with saved unlock and completion data, and takes the player from picking a
 * match to starting the tactical game. Initialize must run before the rest, since it fills the
 * missions and matches lists through Regenerate and sets currentMatch; ClearOperations undoes it
 * so Initialize can run again. Completing a match advances currentMatch, saves player data and
 * chains narrative blocks, videos and popups through completion callbacks, with input off until
 * the last callback turns it back on. Match selection goes through SelectMatch, an optional
 * full-game purchase prompt, ShowSelectedMatchPanel and StartSelectedMatch.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Operations : Singleton<Operations> {
	/// <summary>
	/// Set from the match def's file name when a match is selected; CancelSelectedMatch does not
	/// clear it.
	/// </summary>
	public string selectedFileName = string.Empty;
	public OperationsMatch selectedMatch;
	public GameObject matchHighlight;
	public List<GameObject> missions;
	public List<GameObject> matches;
	public MissionGeneration missionGenerator;
	public float lineRendererWidth = 5.0f;
	public Material lineRendererMaterial;
	/// <summary>
	/// CompleteCurrentMatch compares the newly returned current match against this value to tell
	/// whether progress reached a match not yet recorded.
	/// </summary>
	public DataMatch highestUnlockedMatch;
	public DataMatch currentMatch;
	/// <summary>
	/// Recomputed every frame while the map is in Operation zoom mode, and false while a tk2d UI
	/// item is pressed.
	/// </summary>
	private bool mProcessInput;
	public GameObject[] edcArrayModels;
	public Operations () { }
	private bool isMouseDown = false;
	private bool isInitialized = false;

	private OffscreenIndicator offscreenIndicator;
	public GameObject offscreenIndicatorPrefab;
	private GameObject sceneLight;
	
	public void Initialize() {
		// Repeated calls do nothing until ClearOperations resets the flag.
		if (isInitialized) {
			return;
		}
		
		missions = new List<GameObject>();
		matches = new List<GameObject>();
		
		//load match data
		Singleton<MatchDataManager>.Instance.LoadAll();
		
		//Generate missions and matches.
		Regenerate(Vector3.zero);
		
		// Both start at the player's saved highest unlocked match, so later completions are
		// measured from there.
		currentMatch = Singleton<PlayerDataManager>.Instance.highestUnlockedMatchData;
		highestUnlockedMatch = currentMatch;
		
		//Setup UI Visibility
        GameManager.TriggerSwitchGameMode(GameModeType.Operations);

		// Kept in a field so ClearOperations can destroy this exact instance.
		sceneLight = GameObject.Instantiate(Resources.Load("SceneLight") as GameObject) as GameObject;

		isInitialized = true;
		
		//show intro stuff if needed
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.OPERATIONS_INTRO)) {
			// Indexes the first mission directly, so Regenerate must have put at least one mission
			// in the list; the intro starts 0.1 s later.
			OperationsMission operationsMission = missions[0].GetComponent<OperationsMission>();
			this.CallActionDelayed(operationsMission.OperationsIntroStart, 0.1f);
		}
	}
	
	public void ClearOperations() {
		//clear all objects
		foreach(GameObject go in matches) {
			OperationsMatch om = go.GetComponent<OperationsMatch>();
			// The select button is destroyed on its own, separately from the match object.
			GameObject.Destroy(om.matchSelectButton.gameObject);
			GameObject.Destroy(om.gameObject);
		}
		
		foreach(GameObject go in missions) {
			OperationsMission om = go.GetComponent<OperationsMission>();
			GameObject.Destroy(om.gameObject);
		}
		
		matches.Clear();
		missions.Clear();

		// Unloads what Initialize loaded through LoadAll, after the markers are gone.
		Singleton<MatchDataManager>.Instance.UnloadAll();
		
		currentMatch = null;
		highestUnlockedMatch = null;
		
		GameObject.Destroy(sceneLight);
		
		// Resetting the flag lets a later Initialize rebuild everything.
		isInitialized = false;
	}
	
	public void Regenerate(Vector3 relativeHomeBasePos)
	{
		// On the first run the campaign is generated around the given position and saved;
		// SaveMissionPositions sets CampaginGenerated, so later runs place the loaded campaign
		// instead.
		if (!Singleton<PlayerDataManager>.Instance.CampaginGenerated) {
			missionGenerator.GenerateCampaign(relativeHomeBasePos);
			SaveMissionPositions();
		}
		else {
			missionGenerator.PlaceLoadedCampagin();
		}
	}

	public Vector3 GetEcosLocation()
	{
		if (missions != null) {
			// Returns the position of the first mission whose def type is ECOS, or Vector3.zero
			// when the list is null or holds no such mission.
			foreach (GameObject go in missions) {
				OperationsMission om = go.GetComponentInChildren<OperationsMission> ();
				if (om != null) {
					if (om.missionDef.missionType == (int)MissionType.ECOS) {
						return om.transform.position;
					}
				}
			}
		}

		return Vector3.zero;
	}
	
	private void Update() {
		
		// Press and release are tracked only in Operation zoom mode, and only when no UI item
		// holds the press.
		if (Singleton<ClandestineMap>.Instance.Mode == ZoomType.Operation) {
			//only process input when no UI item is pressed.
			if (tk2dUIManager.Instance.PressedUIItem != null) {
				mProcessInput = false;
			} else {
				mProcessInput = true;
			}
			
			if (mProcessInput) {
				if (Input.GetMouseButtonDown(0)) {
					isMouseDown = true;
				}
				else if(Input.GetMouseButtonUp(0)) {
					if (isMouseDown) {
						isMouseDown = false;
					}
				}
			}
		}
		

		// The key checks below run every frame whatever the zoom mode: F5 shows the array-unlocked
		// popup for array def 6, F6 narrative block (3,1), B a text-message notification, M the
		// current match's unlock narrative, C completes the current match, F10 to F12 recon
		// ability popups 1 to 3, and E the end-of-game sequence.
		if (Input.GetKeyDown(KeyCode.F5)) {
			PopupDataArrayUnlocked data = new PopupDataArrayUnlocked(Singleton<DefDataManager>.Instance.GetEdcArrayDef (6));
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupArrayUnlocked> (data, true, .9f);
		}

		if (Input.GetKeyDown(KeyCode.F6)) {
			NarrativeManager.ShowBlock(3, 1, NarrativeTriggerType.OnUnlock, NarrativeDismissType.Timed, Singleton<InputManager>.Instance.SetInputActive, false);
		}
		
		if (Input.GetKeyDown(KeyCode.B)) {
			GameObject prefab = Resources.Load("TextMessageNotification") as GameObject;
			GameObject instance = GameObject.Instantiate(prefab) as GameObject;
			Notification notification = instance.GetComponent<Notification>();
			Singleton<NotificationManager>.Instance.ShowNotification(notification, .5f, 2.5f, false);
		} else if (Input.GetKeyDown(KeyCode.M)) {
			NarrativeManager.ShowBlock(currentMatch.missionDefId, currentMatch.matchDef.missionSubNumber, NarrativeTriggerType.OnUnlock, NarrativeDismissType.Timed, Singleton<InputManager>.Instance.SetInputActive, false);
		}
		
		if (Input.GetKeyDown(KeyCode.C)) {
			CompleteCurrentMatch();
		}

		if (Input.GetKeyDown(KeyCode.F10)) {
			PopupDataReconAbilityUnlocked data = new PopupDataReconAbilityUnlocked(1);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupReconAbilityUnlocked>(data, true, .9f);
		}
		if (Input.GetKeyDown(KeyCode.F11)) {
			PopupDataReconAbilityUnlocked data = new PopupDataReconAbilityUnlocked(2);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupReconAbilityUnlocked>(data, true, .9f);
		}
		if (Input.GetKeyDown(KeyCode.F12)) {
			PopupDataReconAbilityUnlocked data = new PopupDataReconAbilityUnlocked(3);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupReconAbilityUnlocked>(data, true, .9f);
		}
		if (Input.GetKeyDown(KeyCode.E)) {
			EndOfGame();
		}

		
	}

	public void CompleteCurrentMatch() {
		
		// complete current match
		currentMatch.ProcessArProgression();
		currentMatch.SetCompleted(0,0);
		
		// unlock next match
		currentMatch = currentMatch.UnlockNextMatch();
		// A returned match that differs from the recorded highest is treated as new progress; an
		// equal one takes the campaign-complete branch.
		if (currentMatch != highestUnlockedMatch) {
			// Reaching mission 7, sub-mission 1 sets the outro flag once.
			if (currentMatch.missionDefId == 7 && currentMatch.matchDef.missionSubNumber == 1 && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_READY)) {
				Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.END_OF_GAME_NUNCIO_AR_OUTRO_READY);
			}
			
			highestUnlockedMatch = currentMatch;
			
			// Visibility is refreshed from the new unlock data before the save.
			UpdateMatchAndMissionVisibility();
			
			//save the data
			Singleton<PlayerDataManager>.Instance.SaveData();
			
			// Input stays off until the narrative callback runs; by default that callback turns it
			// back on, but for mission 7, sub-mission 3 it plays video 2 first, and input returns
			// only after the AFTER_VIDEO2 block.
			Singleton<InputManager>.Instance.SetInputActive(false);

			Action blockCompleteCallback = Singleton<InputManager>.Instance.SetInputActive;
			
			if (currentMatch.missionDefId == 7 && currentMatch.matchDef.missionSubNumber == 3) {
				blockCompleteCallback = handleStartVideo2;
			}
			
			if (currentMatch.matchDefId == 2) {
				Singleton<PlayerDataManager>.Instance.SetFlag (FlagType.SHOW_NANOS_HIGHLIGHT);
			}
			
			// Show high-level narrative
			NarrativeManager.ShowBlock(currentMatch.missionDefId, currentMatch.matchDef.missionSubNumber, NarrativeTriggerType.OnUnlock, NarrativeDismissType.Timed, blockCompleteCallback, false);
		}
		else {
			// The campaign-complete narrative and EndOfGame run only the first time; once
			// END_OF_GAME_COMPLETE is set, further completions here do nothing.
			if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_COMPLETE)) {
				Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.END_OF_GAME_COMPLETE);
				NarrativeManager.ShowBlock("CAMPAIGN_COMPLETE", NarrativeDismissType.Timed, Singleton<Operations>.Instance.EndOfGame);
			} else {
				// They've played past the win flag.
			}
		}
	}

	private void SaveMissionPositions() {
		// The flag is set before the loop and written out by the single SaveData call at the end.
		Singleton<PlayerDataManager>.Instance.CampaginGenerated = true;
		
		foreach (GameObject go in missions) {
			OperationsMission om = go.GetComponent<OperationsMission>();
			// Missions numbered 0 have no saved mission data and are skipped.
			if (om.missionNumber != 0) {
				DataMission dataMission = Singleton<PlayerDataManager>.Instance.GetMissionData(om.missionNumber);
				
				dataMission.x = om.gameObject.transform.position.x;
				dataMission.y = om.gameObject.transform.position.y;
				dataMission.z = om.gameObject.transform.position.z;
			}
		}
		Singleton<PlayerDataManager>.Instance.SaveData();
	}

	public void UpdateMatchAndMissionVisibility() {
		// Flags are reloaded from the def data first so show and hide act on current values.
		LoadMatchCompletionData();
		
		Vector3[] looseEnds = new Vector3[7];
		
		int index = 0;
		// Walks the components under this object rather than the missions list; only the first
		// seven missions can write into looseEnds.
		foreach (OperationsMission om in GetComponentsInChildren<OperationsMission>()) {
			//show unlocked missions, hide the rest
			if (om.isUnlocked) {
				om.Show();
				if (index < 7) {
					looseEnds[index] = om.transform.position;
				}
			} else {
				om.Hide();
				if (index > 0 && index < 7) {
					looseEnds[index] = looseEnds[index - 1];
				}
			}
			
			// Completed or unlocked styling is applied whether or not the mission is shown.
			if (om.isCompleted) {
				om.ShowCompleted();
			} else {
				om.ShowUnlocked();
			}
			index++;
		}

		foreach (OperationsMatch om in GetComponentsInChildren<OperationsMatch>()) {
			//show unlocked matches, hide the rest
			if (om.isUnlocked) {
				om.Show();
			} else {
				om.Hide();
			}
			if (om.isCompleted) {
				om.ShowCompleted();
			} else {
				om.ShowUnlocked();
			}
		}
	}

	private void UpdateOffscreenIndicator() {
		if (offscreenIndicator == null) {
			// Created and configured once, on the first call, under the camera tagged
			// OperationsHudCamera.
			GameObject newIndicatorGO = GameObject.FindWithTag("OperationsHudCamera").transform.InstantiateAsChild(offscreenIndicatorPrefab);
			newIndicatorGO.transform.localScale = Vector3.one;
			offscreenIndicator = newIndicatorGO.GetComponent<OffscreenIndicator>();
			offscreenIndicator.SetCamera(GameObject.FindWithTag("OperationsHudCamera").GetComponent<tk2dCamera>());
			offscreenIndicator.lifespan = -1;
			offscreenIndicator.icon.SetSprite("match_icon_uncleared");
			offscreenIndicator.icon.color = Color.green;
			offscreenIndicator.overrideZ = true;
			offscreenIndicator.moveToTransformButtonTweenDuration = .3f;
		}
		
		// Starts at the first match and ends on the last unlocked match in child order; with
		// matches 1 to 3 unlocked it follows match 3.
		Transform indicatorTarget = matches[0].transform;
		foreach (OperationsMatch om in GetComponentsInChildren<OperationsMatch>()) {
			//follow the last unlocked match
			if (om.isUnlocked) {
				indicatorTarget = om.transform;
			}
		}
		
		offscreenIndicator.followTransform = indicatorTarget;
		offscreenIndicator.MoveCameraToTransform(-1);
	}
	
	private void LoadMatchCompletionData() {
		foreach (GameObject go in matches) {
			OperationsMatch om = go.GetComponent<OperationsMatch>();
			// Matches numbered 0 are skipped and keep whatever flags they already had.
			if (om.matchNumber != 0) {
				om.isUnlocked = Singleton<DefDataManager>.Instance.GetMatchDef(om.matchNumber).matchData.isUnlocked;
				om.isCompleted = Singleton<DefDataManager>.Instance.GetMatchDef(om.matchNumber).matchData.isComplete;
			}
		}
		
		foreach (GameObject go in missions) {
			OperationsMission om = go.GetComponent<OperationsMission>();
			if (om.missionNumber != 0) {
				om.isUnlocked = Singleton<DefDataManager>.Instance.GetMissionDef(om.missionNumber).missionData.isUnlocked;
				om.isCompleted = Singleton<DefDataManager>.Instance.GetMissionDef(om.missionNumber).missionData.isComplete;
			}
		}
	}
	
	public void ResetOperations() {
		// Visibility is refreshed before the selection is cancelled and the indicator retargeted,
		// so the indicator picks from current unlock data.
		UpdateMatchAndMissionVisibility();
		CancelSelectedMatch();
		
		UpdateOffscreenIndicator();
	}
	
	public void HideMatchesAndMissions() {
		foreach (GameObject go in matches) {
			OperationsMatch om = go.GetComponent<OperationsMatch>();
			om.Hide();
		}
		foreach (GameObject go in missions) {
			OperationsMission om = go.GetComponent<OperationsMission>();
			om.Hide();
		}
	}
	
	public void SelectMatch(OperationsMatch newSelection) {
		// A null selection changes nothing.
		if (newSelection != null) {
			selectedMatch = newSelection;
			selectedFileName = selectedMatch.matchDef.fileName;
			
			DefMatch matchDef = Singleton<DefDataManager>.Instance.GetMatchDef(selectedMatch.matchNumber);
			DefMission missionDef = matchDef.missionDef;
			
			// check match locked
			if (matchDef.defId >= 5 && !Singleton<IapManager>.Instance.ItemOwned("com.telnebex.clandestine.unlockfullgame")) {
				//show iap offer
				ModalDialogManager.ShowTwoButtonDialog(Localization.Get("DialogFullGameUnlock"), Localization.Get("ButtonNotNow"), Localization.Get("ButtonPurchase"), delegate {}, HandlePurchaseClicked, "Confirm full game purchase dialog");
				
				return;
			}

			// The highlight moves to the match before every marker is hidden, so only it and the
			// panel stay on screen.
			matchHighlight.SetActive(true);
			matchHighlight.transform.position = selectedMatch.gameObject.transform.position;

			// hide other matches and missions
			HideMatchesAndMissions();
			
			ShowSelectedMatchPanel();
		}
	}
	
	private void HandlePurchaseClicked() {
		// The choice dialog closes first; the waiting dialog opens and the purchase starts in a
		// delayed action.
		Singleton<ModalDialogManager>.Instance.CloseDialog();
		
		// waiting for iap response
		this.CallActionDelayed(() => {
			DialogWaitingForSomething prompt = ModalDialogManager.ShowWaitingForSomethingDialog( Localization.Get("DialogWaitingForInAppPurchase") ,
				"Waiting for IAP response");
			PurchaseFullGameUnlock();
		});
	}
	
	private void PurchaseFullGameUnlock() {
		
		Singleton<IapManager>.Instance.PurchaseItem("com.telnebex.clandestine.unlockfullgame", PurchaseItemCompletedCB);
		
	}
	
	private void PurchaseItemCompletedCB(string itemId, bool success){
		
		// The waiting dialog closes whether or not the purchase succeeded.
		Singleton<ModalDialogManager>.Instance.CloseDialog();
		
		if ( success ){
			
		}

	}
	
	public void ShowSelectedMatchPanel() {
		CloseSelectedMatchPanel();
		if (selectedMatch != null) {
			
			DefMatch matchDef = Singleton<DefDataManager>.Instance.GetMatchDef(selectedMatch.matchNumber);
			DefMission missionDef = matchDef.missionDef;
			
			string titleText = Localization.Get("DialogMatchSelectedText");
            // Fills the localized template: [operationName] gets the upper-cased operation name,
            // [opnum] the mission def id, [mission] the sub-mission string.
            titleText = titleText.Replace("[operationName]", missionDef.operationName.ToUpper());
			titleText = titleText.Replace("[opnum]", missionDef.defId.ToString() );
			titleText = titleText.Replace("[mission]", matchDef.missionSubNumberString);
			
			titleText += "\n";
			
			if (matchDef.matchData.isComplete) {
				titleText += Localization.Get("DialogMatchSelectedCompleted");
			} else {
				titleText += Localization.Get("DialogMatchSelectedNotCompleted");
			}
			
			MatchSelectedData data = new MatchSelectedData(
				titleText,
				null,
				StartSelectedMatch,
				Localization.Get("ButtonEditLoadout"),
				Localization.Get("ButtonStartMatch"),
				false);
			
			data.prefabName = "MatchSelectedPanel";
			data.matchDef = matchDef;
			// The location passed to the panel is the position of the match's parent transform.
			data.missionLocation = selectedMatch.transform.parent.position;
			
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupBase>(data, true, .9f);
		} else {
			//match chosen from the dropdown
			if (Singleton<MatchSelectionDropdown>.Instance.IsMatchSelected()) {
				string titleText = "Start Match?";
				
				MatchSelectedData data = new MatchSelectedData(
					titleText,
					null,
					StartSelectedMatch,
					Localization.Get("ButtonEditLoadout"),
					Localization.Get("ButtonStartMatch"),
					false);
				
				data.prefabName = "MatchSelectedPanel";
				
				Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupBase>(data, true, .9f);
			}
		}
	}
	
	public static Vector3 GetGroundCameraPosition() {
		// Casts from the centre of the screen onto the horizontal plane at y = 0; a 1920x1080
		// screen gives pixel (960, 540), and odd sizes are cut down by integer division. Returns
		// Vector3.zero when the ray never meets the plane.
		Plane plane = new Plane(Vector3.up, Vector3.zero);
		
		// only want the middle of the screen
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, 0));
		
		float distance;
		if (plane.Raycast(ray, out distance)) {
			return ray.GetPoint(distance);
		}
		
		return Vector3.zero;
	}

	private void StartSelectedMatch() {
		CloseSelectedMatchPanel();
		
		// A Match object is created from resources only if none exists yet.
		if (FindObjectOfType<Match>() == null) {
			GameObject.Instantiate(Resources.Load("Match") as GameObject);
		}
		
		DefMatch matchDef = null;
		string selectedFile = string.Empty;
		
		if (selectedMatch != null) {
		// On a map selection the file name stays empty and the funnel event logs the match number.
		matchDef = selectedMatch.matchDef;
			Singleton<AnalyticsManager>.Instance.UnityLogFunnelEvent("PlayMatchSelected", selectedMatch.matchNumber);
		} else {
			//selected from match drop down
			matchDef = Singleton<DefDataManager>.Instance.GetMatchDef(1);
			selectedMatch = matches[0].GetComponent<OperationsMatch>();
			selectedFile = Singleton<MatchSelectionDropdown>.Instance.currentFileName;
		}
		
		// The state machine gets its file, def and origin before Goto switches to the tactical
		// state.
		GameStateMachine.Instance.selectedFile = selectedFile;
		GameStateMachine.Instance.matchDef = matchDef;
		GameStateMachine.Instance.missionOrigin = selectedMatch.transform.parent.position;
		GameStateMachine.Instance.Goto(GameStateType.Tactical);

		// ground and level camera to game start position.
		Vector3 gameCamGround = Camera.main.transform.position - Vector3.up * 75f;
		
		DOTween.To(()=> Camera.main.transform.position, x=> Camera.main.transform.position = x, gameCamGround, 0.75f);
		
		// Clearing the selection here is safe because the state machine already holds what it
		// needs.
		CancelSelectedMatch();
	}
	
	public void CancelSelectedMatch() {
		
		CloseSelectedMatchPanel();
		
		selectedMatch = null;
		matchHighlight.SetActive(false);
	}
	
	public void ShowPlayerLocation() {
		Singleton<LocationService>.Instance.playerMarker.MoveCameraToTransform(0.3f);
	}
	
	private void CloseSelectedMatchPanel() {
	}
	
	private OperationsMatch RaycastMatch() {
		// Casts from the mouse up to 2000 units against the match mask; returns null on a miss or
		// when the hit object has no OperationsMatch.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;

		OperationsMatch hitMatch = null;
		
		if (Physics.Raycast(ray, out hit, 2000, MatchMasks.match)) {
			hitMatch = hit.collider.gameObject.GetComponent<OperationsMatch>();
		}
		
		return hitMatch;
	}

	public void CheckUnlock()
	{
		// Completes and advances only once the current match reports it is complete.
		if (currentMatch.isComplete) {
			CompleteCurrentMatch();
		}
	}

	private void handleStartVideo2() {
		VideoPlayer.Play ("clandestine2.mp4", handleVideo2Complete, "Movies");
	}
	
	private void handleVideo2Complete() {
		// Ends the video 2 chain by showing the AFTER_VIDEO2 block, dismissed by click, then
		// restoring input.
		NarrativeManager.ShowBlock("AFTER_VIDEO2", NarrativeDismissType.Click, Singleton<InputManager>.Instance.SetInputActive);
	}

	public void EndOfGame() {
        // Turns input back on before the final video plays.
        Singleton<InputManager>.Instance.SetInputActive();
		VideoPlayer.Play ("clandestine3.mp4", handleEndOfGameVideoComplete, "Movies");
	}
	
	private void handleEndOfGameVideoComplete() {
		// If the end-game title key is missing, nothing further is shown and the chain stops here.
		if (Localization.Exists("StoryInfoPopupTitle_EndGame")) {
			PopupDataStoryInfo popupData = new PopupDataStoryInfo("StoryInfoPopupTitle_EndGame", "StoryInfoPopupDesc_EndGame", "story_banner_end");
			
			// Closing the story popup leads to the AFTER_VIDEO3 messages and then the
			// difficulty-unlocked dialog.
			popupData.completeCallback = EndOfGameTextMessages;
			
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupStoryInfo>(popupData, true, .9f);
		}

	}

	private void EndOfGameTextMessages()
	{
		NarrativeManager.ShowBlock("AFTER_VIDEO3", NarrativeDismissType.Click, ShowDifficultyUnlocked);
	}

	private void ShowDifficultyUnlocked()
	{
		ModalDialogManager.ShowOneButtonDialog (Localization.Get ("DialogDifficultyModesUnlocked"), Localization.Get ("ButtonOkay"), null, "DifficultyModeUnlocked");
	}
	
	
}
