/*
 * Runs the area-selection intro as a game state. Enter resets the flags, wires the HUD, map, input
 * and the static confirm event, then starts narrativeIntro on the runner. The coroutine plays
 * timed messages and effects. It waits for two confirm clicks: the first marks home, and the
 * second records the region centre that AreaSelectPlacement has been tracking from the mouse.
 * Update returns None until the coroutine sets isNarrativeComplete, then asks for MapDownload.
 * Exit stops the coroutine, applies the chosen origin, deletes the slot's cached atlases, unhooks
 * handlers and destroys the spawned objects.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class AreaSelectState : IState 
{
	const float SCANNER_SCALE = 25f;
    const float SCANNER_START_ALTITUDE = 2000;
    const float SCANNER_END_ALTITUDE = 100;
	const float CRASH_SHIP_SCALE = 25f;
	const float CRASH_SHIP_FLIGHT_TIME_DURATION = 3.0f;
	const float CRASH_SHIP_OUTRO_DELAY_DURATION = 3.0f;
	const string ECOS_FLYING_PREFAB = "Ecos_Crashed_Prefab";
	const string SCANNER_PREFAB = "Scanner_Intro_Prefab";
	const string NUNCIO_NAME = "Nuncio";
	const string TEXT_MESSAGE_PREFAB = "TextMessageNotification";
	const float BUFFER = 100f;
	/// <summary>
	/// Static, so UI code can raise it through TriggerConfirmClicked without a reference to the
	/// state. Enter subscribes HandleConfirmClicked and Exit unsubscribes it.
	/// </summary>
	static public event EventManager.VoidDelegate OnConfirmClicked;
	GameObject scannerGO;
	GameObject flyingShipGO;
	StateMachine runner;
	IEnumerator narrativeCoroutine;
	/// <summary>
	/// Set true at the end of the narrative. Once isNarrativeComplete is also true, Update returns
	/// MapDownload.
	/// </summary>
	bool isInitialized;
	bool isNarrativeComplete;
    /// <summary>
    /// Gates AreaSelectPlacement, so the selection square only follows the mouse while the
    /// coroutine is waiting for the region pick.
    /// </summary>
    bool isNarrativeWaitingForUserInput;
    bool hasUserSelectedHome;
    bool hasUserSelectedRegion;
	/// <summary>
	/// Last clamped ground position written by AreaSelectPlacement and read by
	/// HandleConfirmClicked. If the mouse never moved, they keep their previous values (zero on a
	/// new instance).
	/// </summary>
	float mCurrX;
	float mCurrZ;
    VisualCameraRegion visualCameraRegion;
    AreaSelectHud areaHud;
	Vector3 middleOfAreaSelect;
	Vector3 selectedLLA;
	Vector3 bottomLeftLLA;
	Vector3 topRightLLA;
	GameObject playerLocationFollowSprite;

	/// <summary>
	/// With no subscriber (the state was never entered, or has exited), the null check makes this
	/// do nothing.
	/// </summary>
	static public void TriggerConfirmClicked()
	{
		if (OnConfirmClicked != null)
			OnConfirmClicked();
	}

	public void Enter(StateMachine runner)
	{
        areaHud = Singleton<GameManager>.Instance.GetAreaSelectHud();
		this.runner = runner;
		isInitialized = false;
		isNarrativeComplete = false;
        isNarrativeWaitingForUserInput = false;
        hasUserSelectedHome = false;
        hasUserSelectedRegion = false;

		// The game origin is reset to the device position, so the LLA corners below and the
		// selected LLA are computed from deviceLLA with world zero as the reference.
		Singleton<LocationService>.Instance.SetGameOrigin( Singleton<LocationService>.Instance.deviceLLA );

		Singleton<DragMap>.Instance.OnCancelDrag = handleCancelDrag;
		Singleton<ClandestineMap>.Instance.OnAtlasExists ();
		Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive (true);
		Singleton<LocationService>.Instance.playerMarker.localScale = Vector3.one * ClandestineMap.PlayerMarkerScaleInAreaSelectState;
		OnConfirmClicked += HandleConfirmClicked;
		Singleton<GameManager>.Instance.ShowAreaSelectHud();

		// Found once and cached on this instance. Later Enter calls on the same instance reuse it.
		if (playerLocationFollowSprite == null)
		{
			playerLocationFollowSprite = GameObject.Find( "PlayerLocationFollowSprite" );
		}

        // A new region object is created on each Enter. Exit releases it through Kill.
        GameObject regionVisualization = new GameObject();
		visualCameraRegion = regionVisualization.AddComponent<VisualCameraRegion>();
		visualCameraRegion.yOffset = 10f;
        visualCameraRegion.Init(0, 0, SCANNER_START_ALTITUDE, SCANNER_START_ALTITUDE);
        visualCameraRegion.SetLayer(MatchLayers.map);

		// The corners lie 2000 units back and left, and 2000 units forward and right, of the
		// device in world x/z, converted to LLA. IsPlayerInArea tests against this box.
		bottomLeftLLA = TranslationHelpers.RelativeLLA( Singleton<LocationService>.Instance.deviceLLA, Vector3.zero, -Vector3.forward * SCANNER_START_ALTITUDE + -Vector3.right * SCANNER_START_ALTITUDE );
		topRightLLA = TranslationHelpers.RelativeLLA( Singleton<LocationService>.Instance.deviceLLA, Vector3.zero, Vector3.forward * SCANNER_START_ALTITUDE + Vector3.right * SCANNER_START_ALTITUDE );

		narrativeCoroutine = narrativeIntro();
		runner.StartCoroutine(narrativeCoroutine);
	}

    private void userPressedOkay()
    {
        isNarrativeWaitingForUserInput = false;
    }

	private IEnumerator narrativeIntro()
	{
		// 0.2 Duck music
		PlaylistController.Instances[0].FadeToVolume(Constants.MUSIC_DUCKED_VOLUME, Constants.MUSIC_DUCK_TRANSITION_TIME);

        // 1.1 Turn off confirm button and hide placement help label
        areaHud.confirmSelectionButton.gameObject.SetActive(false);
        areaHud.placementHelpLabel.gameObject.SetActive(false);

        // Hidden until the coroutine reaches the region pick, where Show is called.
        visualCameraRegion.Hide();

		// 1.2 Wait
		yield return new WaitForSeconds(1f);

		yield return new WaitForSeconds(0.1f);



        // 1.3
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P1_L2" ), 0.5f, true ) );

        // 1.4
		playerLocationFollowSprite.gameObject.SetActive( true );
		// The same follow sprite is reused later with the Nuncio label and target.
		playerLocationFollowSprite.GetComponentInChildren<tk2dTextMesh>().text = Localization.Get( "You" );
		playerLocationFollowSprite.GetComponent<FollowSprite>().target = Singleton<LocationService>.Instance.playerMarker.transform;
		yield return new WaitForSeconds(0.1f);


        // 1.5
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P1_L4" ), 0.5f, true ) );

        yield return new WaitForSeconds(0.1f);

        // 1.6a
		DialogDataOneButton dialog = new DialogDataOneButton( Localization.Get( "AREASELECT_P2_PROMPT" ),
			userPressedOkay, Localization.Get( "AREASELECT_P2_PROMPT_BUTTON" ), true );
		// The dialog's button only clears isNarrativeWaitingForUserInput. The coroutine does not
		// wait for it and shows the next message at once.
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogOneButton>( "Area Select Home Prompt", dialog, true );

        // 1.6b
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P3_L1" ), 0.5f, true ) );

        // 1.7
        areaHud.buttonLabel.text = Localization.Get("AREASELECT_P4_COMMAND");
		areaHud.confirmSelectionButton.gameObject.SetActive( true );
		// The first confirm click sets hasUserSelectedHome in HandleConfirmClicked. This loop
		// polls for it once per frame.
		while (!hasUserSelectedHome )
		{
			yield return null;
		}


		playerLocationFollowSprite.gameObject.SetActive(false);

        GameObject go = UnityEngine.Object.Instantiate( Resources.Load("PlayerMarkerPing") as GameObject ) as GameObject;
		go.GetComponent<MatchFollowSprite>().target = Singleton<LocationService>.Instance.playerMarker.transform;
		// The ping tracks the player marker, shrinks from scale 20 to 0.5 over 2 s with OutQuad
		// easing, then destroys itself.
		go.transform.DOScale(Vector3.one * 0.5f, 2f).ChangeStartValue(Vector3.one * 20f).SetEase(Ease.OutQuad)
			.OnComplete(() => go.DestroySelf() );

        SoundEffect.Play("ui_button_open_recon");
        areaHud.confirmSelectionButton.gameObject.SetActive(false);

        // 2.2 Wait
        yield return new WaitForSeconds(3f);

        // 2.3 
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P5_L1" ), 0.5f, true ) );

        // 2.4 Play scanner animation
		scannerGO = UnityEngine.Object.Instantiate( Resources.Load(SCANNER_PREFAB) ) as GameObject;
		scannerGO.transform.position = Vector3.zero;
		scannerGO.transform.localScale = Vector3.one;

        SoundEffect.Play("fire_in");
        yield return new WaitForSeconds(3f);
		SoundEffect.Play("scanner_once");
        yield return new WaitForSeconds(2.5f);
		SoundEffect.Play("pulsar_disconnected_from_chain");
        
        // Play narrative bits
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P6_L1" ), 0.5f, true ) );
        
        yield return new WaitForSeconds(0.1f);

        yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P6_L2" ), 0.5f, true ) );
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P8_L1" ), 0.5f, true ) );
        
        // Startup regionVisualization to follow the player
        visualCameraRegion.Show();
        // Assigning replaces any previous handler. From here each mouse-stay event drives
        // AreaSelectPlacement, which the next line enables.
        Singleton<InputManager>.Instance.OnMouseStay = HandleMouseStay;
		isNarrativeWaitingForUserInput = true;
		areaHud.placementHelpLabel.gameObject.SetActive(true);
		areaHud.confirmSelectionButton.gameObject.SetActive( true );
		areaHud.buttonLabel.text = Localization.Get( "AREASELECT_P9_COMMAND" );

		// Released by the second confirm click, after HandleConfirmClicked has saved the
		// selection.
		while (!hasUserSelectedRegion) 
		{
			yield return null;
		}
        
		scannerGO.GetComponentInChildren<Animator>().SetTrigger("PlayerPicksArea");

		// Clearing the flag freezes the square, because AreaSelectPlacement ignores mouse input
		// from here on.
		isNarrativeWaitingForUserInput = false;
		areaHud.confirmSelectionButton.gameObject.SetActive(false);
		areaHud.placementHelpLabel.gameObject.SetActive(false);
		visualCameraRegion.Hide();
		yield return new WaitForSeconds( .5f );
        SoundEffect.Play("scanner_once");
        yield return new WaitForSeconds(3f);
        SoundEffect.Play("scanner_once");
        yield return new WaitForSeconds(0.5f);
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P10_L2" ), 0.5f, true ) );
		yield return new WaitForSeconds( 1.5f );
		yield return runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P10_L3" ), 0.5f, true ) );

		flyingShipGO = UnityEngine.Object.Instantiate( Resources.Load(ECOS_FLYING_PREFAB) ) as GameObject; 
		flyingShipGO.transform.localScale = Vector3.one;

		// Passes the player's offset from the chosen centre. For example, with the marker at
		// (0,0,0) and the centre at (300,0,-200), it passes (-300,0,200).
		Singleton<Operations>.Instance.Regenerate( Singleton<LocationService>.Instance.playerMarker.gameObject.transform.position - middleOfAreaSelect );
		// Must follow Regenerate, because the ship is placed at the Ecos location that Regenerate
		// produces.
		flyingShipGO.transform.position = Singleton<Operations>.Instance.GetEcosLocation();

		Animator animator = flyingShipGO.GetComponentInChildren<Animator>();
		animator.SetBool("StartCrashSeq", true);

		// DOTween shake lasting 5 s, with strength 40, vibrato 10 and randomness 90.
		Camera.main.DOShakePosition( 5.0f, 40, 10, 90f);

		// Resume Music
		PlaylistController.Instances[0].FadeToVolume(Constants.MUSIC_NORMAL_VOLUME, Constants.MUSIC_DUCK_TRANSITION_TIME);


		SoundEffect.Play("ecos_crashing");
		SoundEffect.Play("ecos_crashing_music");
		// Together with the next two waits, this gives 7.5 s of crash sequence before Nuncio
		// spawns.
		yield return new WaitForSeconds(1f);

		yield return new WaitForSeconds(3f);

		yield return new WaitForSeconds(3.5f);

		GameObject nuncio = UnityEngine.Object.Instantiate( Resources.Load(NUNCIO_NAME) ) as GameObject;
		UnityEngine.Object.Destroy( nuncio.GetComponent<LoopingSound>() );
		nuncio.transform.position = flyingShipGO.transform.position;
		// Nuncio flies from the crash site toward the player marker on a 12 s tween, while the
		// follow sprite labels it.
		nuncio.transform.DOMove( Singleton<LocationService>.Instance.playerMarker.transform.position, 12f, false);
		playerLocationFollowSprite.SetActive(true);
		playerLocationFollowSprite.GetComponent<FollowSprite>().target = nuncio.transform;
		playerLocationFollowSprite.GetComponentInChildren<tk2dTextMesh>().text = Localization.Get( "CH_NUNCIO" );
		// Not yielded, so the message plays during the 9 s wait that follows.
		runner.StartCoroutine( Singleton<NarrativeManager>.Instance.showTextMessage( new DialogueSegment( "AREASELECT_P11_L1" ), 0.5f, true ) );
		yield return new WaitForSeconds( 9f );

		playerLocationFollowSprite.SetActive(false);
		UnityEngine.Object.Destroy( nuncio );
		isNarrativeComplete = true;
		isInitialized = true;
	}

	public void Exit()
	{
		// Stops the narrative if the state is left before the coroutine finishes.
		runner.TryStopCoroutine( narrativeCoroutine );

		// Applies selectedLLA as the origin and deletes the current slot's atlas caches before the
		// handlers are unhooked.
		UpdateLocationServicesWithSelectedLocation();
        Singleton<InputManager>.Instance.OnMouseStay = null;

        visualCameraRegion.Kill();
		OnConfirmClicked -= HandleConfirmClicked;

		if (flyingShipGO != null)
			UnityEngine.Object.Destroy(flyingShipGO);
		if (scannerGO != null)
			UnityEngine.Object.Destroy(scannerGO);

		Singleton<DragMap>.Instance.OnCancelDrag = null;
        Singleton<GameManager>.Instance.HideAreaSelectHud();
		Singleton<LocationService>.Instance.playerMarker.gameObject.SetActive (false);
	}

	private void HandleMouseStay()
	{
		AreaSelectPlacement();
	}

	private void AreaSelectPlacement()
	{
        if (visualCameraRegion != null && isNarrativeWaitingForUserInput)
		{
            Transform playerPosition = Singleton<LocationService>.Instance.playerMarker.gameObject.transform;

            // The square centre is clamped to within 900 units of the player on x and z.
            float w = 900;
            float h = 900;
			Vector3 vec = Helpers.GetGroundMousePosition();
			vec.z = vec.z + h; // This aligns the blue square with the mouse.

			// For example, with the player at x=100 and the mouse at x=1500, mCurrX is 1000. On z,
			// a mouse z of 50 becomes 950 after the offset, then clamps to 900 when the player is
			// at z=0.
			mCurrX = Mathf.Clamp(vec.x, playerPosition.position.x - w, playerPosition.position.x + w);
			mCurrZ = Mathf.Clamp(vec.z, playerPosition.position.z - h, playerPosition.position.z + h);

            visualCameraRegion.Init(mCurrX, mCurrZ, SCANNER_START_ALTITUDE, SCANNER_START_ALTITUDE);
		}
	}

	/// <summary>
	/// Returns false in every case, so Update relies only on IsPlayerInArea.
	/// </summary>
	private bool IsPlayerMoved100m()
	{
		return false;
	}

	private bool IsPlayerInArea()
	{
		// The bounds are inclusive and compare x with x and y with y of the LLA vectors from
		// Enter. A device exactly on a corner counts as inside.
		if (Singleton<LocationService>.Instance.deviceLLA.x >= bottomLeftLLA.x  &&
			Singleton<LocationService>.Instance.deviceLLA.x <= topRightLLA.x    &&
			Singleton<LocationService>.Instance.deviceLLA.y >= bottomLeftLLA.y  &&
			Singleton<LocationService>.Instance.deviceLLA.y <= topRightLLA.y) {
			return true;
		}
		return false;
	}

	void HandleConfirmClicked()
	{
		// The first click after Enter only marks home and returns before touching the selection.
		// Every later click overwrites it.
		if (!hasUserSelectedHome)
		{
			hasUserSelectedHome = true;
			return;
		}

		// y is zero, so the selection is a flat world offset converted to LLA from the device
		// position. It is stored and saved before the flag releases the coroutine.
		middleOfAreaSelect = new Vector3(mCurrX, 0, mCurrZ);
		selectedLLA = TranslationHelpers.RelativeLLA( Singleton<LocationService>.Instance.deviceLLA, Vector3.zero, middleOfAreaSelect );
		Singleton<PlayerDataManager>.Instance.gameOriginLLA = selectedLLA;
		Singleton<PlayerDataManager>.Instance.SetGameOriginSelected();
		Singleton<PlayerDataManager>.Instance.SaveData();
		hasUserSelectedRegion = true;
	}

	void UpdateLocationServicesWithSelectedLocation()
	{
		Singleton<LocationService>.Instance.SetGameOrigin( selectedLLA );
		// Clearing this makes MapDownloadState's GetNextAtlasNameToDownload skip the area_select
		// atlas next time.
		Singleton<ClandestineMap>.Instance.needsAreaSelection = false;
		DeleteMapCacheForCurrentSaveSlot();
	}

	public int Update( float delta )
	{
		// While the narrative runs, the state never leaves on its own.
		if (!isNarrativeComplete)
			return GameStateType.None;
		
		if (IsPlayerMoved100m() || !IsPlayerInArea())
		{
			// When the device is outside the 2000-unit box, the area_select cache for the active
			// slot is deleted.
			TryDeleteFile("area_select", Singleton<PlayerDataManager>.Instance.activeSaveGameIndex);
			isInitialized = true;
		}

		if (isInitialized)
			return GameStateType.MapDownload;

		return GameStateType.None;
	}

	bool handleCancelDrag()
	{
		return true;
	}

	public static void DeleteMapCacheForCurrentSaveSlot()
	{
		DeleteMapCachesForSaveSlot(Singleton<PlayerDataManager>.Instance.activeSaveGameIndex);
	}

	/// <summary>
	/// Deletes area_select, operations and mission1..missionN for the slot, where N is the
	/// mission-def count. For example, with slot 2 and 3 missions, mission1_2.atl to mission3_2.atl
	/// are removed. These match MapDownloadState's file names.
	/// </summary>
	public static void DeleteMapCachesForSaveSlot(int saveSlotIndex)
	{
		TryDeleteFile("area_select", saveSlotIndex);
		TryDeleteFile("operations", saveSlotIndex);
		for (int index = 0; index < Singleton<DefDataManager>.Instance.GetMissionDefs().Count; index++)
		{
			TryDeleteFile("mission" + (index + 1), saveSlotIndex);
		}
	}
	
	static void TryDeleteFile(string atlasName, int saveSlotIndex)
	{
		// For example, "operations" with slot 0 gives temporaryCachePath/operations_0.atl. A
		// failed delete is swallowed and leaves the file in place.
		string fileName = Application.temporaryCachePath + "/" + atlasName + "_" + saveSlotIndex + ".atl";
		if (System.IO.File.Exists(fileName))
		{
			try
			{
				System.IO.File.Delete(fileName);
			}
			catch (System.Exception)
			{
			}
		}
	}

}
