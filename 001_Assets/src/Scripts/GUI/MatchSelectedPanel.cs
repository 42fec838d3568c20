/*
 * Popup that describes a selected mission. SetData fills in the title, two tabbed text areas, the
 * difficulty toggle, the best-difficulty label and the two action buttons, and it stores the
 * caller's click callbacks. Update rebuilds the AR distance readout from the stored data once per
 * interval, switching between a pulsing out-of-range icon and a checkmark. Button one runs its
 * callback and stacks the array loadout popup. Button two starts the mission only when at least
 * one array is equipped, and it sets the wave strength multiplier and match difficulty first.
 * Button subscriptions exist only between OnEnable and OnDisable.
 */
using UnityEngine;
using DG.Tweening;

public class MatchSelectedPanel : PopupBase
{
	public tk2dUIItem buttonOne;
	public tk2dUIItem buttonTwo;
	public tk2dUIItem buttonClose;
	public tk2dTextMesh titleTextMesh;

	// Tabs
	public tk2dTextMesh tab1Label;
	public tk2dTextMesh tab2Label;
	public tk2dUIScrollableArea scrollableAreaTab1;
	public tk2dUIScrollableArea scrollableAreaTab2;
	
	public tk2dSlicedSprite additionalInfoSprite;

    // AR Stuff
    public tk2dTextMesh distanceToMission;
	public tk2dSprite missionDistanceSprite;
	public tk2dUIItem arDistanceButton;
	
	private float updateInterval = 1.0f;
	
	public tk2dSprite operationsImage;
	public tk2dSlicedSprite background;
	
	public GameObject difficultyToggle;
	public tk2dUIToggleButtonGroup difficultyButtonGroup;
	private int difficultyIndex = 0; // 0 = normal, 1 = hard
	
	public ParticleSystem editLoadoutParticleSystem;
	public tk2dTextMesh highestCompletedDifficultyText;
	/// <summary>
	/// The last data given to SetUpArButton; the periodic refresh in Update reuses it.
	/// </summary>
	private MatchSelectedData currentData;
	/// <summary>
	/// The Time.time after which Update next refreshes the AR button.
	/// </summary>
	private float nextUpdateTime;
	/// <summary>
	/// Looping yellow pulse on the distance icon, kept so it is created only once while the mission
	/// is out of range.
	/// </summary>
	private Tweener missionDistanceSpriteTween;

	/// <summary>
	/// Notification instance created the first time it is needed and kept inactive;
	/// ButtonTwoClicked checks whether it is active before showing the equip-array line.
	/// </summary>
	private TextMessageNotification helpTextMessage;

	public ParticleSystem outOfRangeParticleSystem;
	/// <summary>
	/// Callbacks supplied by SetData and called by the matching buttons; OnDestroy clears them.
	/// </summary>
	private event EventManager.VoidDelegate mOnButtonOneClicked;
	private event EventManager.VoidDelegate mOnButtonTwoClicked;

	
	private void OnEnable()
	{
		buttonOne.OnClick += ButtonOneClicked;
		buttonTwo.OnClick += ButtonTwoClicked;
		buttonClose.OnClick += ButtonCloseClicked;
		arDistanceButton.OnClick += ButtonArDistanceClicked;

		// Refreshes the loadout highlight each time the popup is shown, because flags and nano
		// counts may have changed since the last time.
		UpdateEditLoadoutButton();
	}
	
	private void OnDisable()
	{
		buttonOne.OnClick -= ButtonOneClicked;
		buttonTwo.OnClick -= ButtonTwoClicked;
		buttonClose.OnClick -= ButtonCloseClicked;
		arDistanceButton.OnClick -= ButtonArDistanceClicked;
	}
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);
		// dialogData must be a MatchSelectedData, because the result is used below without a null
		// check.
		MatchSelectedData data = dialogData as MatchSelectedData;
			
		buttonOne.GetComponentInChildren<tk2dTextMesh>().text = data.buttonOneText;

		buttonTwo.GetComponentInChildren<tk2dTextMesh>().text = data.buttonTwoText;

		// Turns literal backslash-n sequences in the title into real line breaks.
		string textToSet = data.titleText.Replace (@"\n", "\n");
		titleTextMesh.text = textToSet;
		if (data.centered) {
			// Centres the popup on screen and keeps the background's depth.
			transform.position = new Vector3(mCamera.ScreenExtents.width / 2.0f, mCamera.ScreenExtents.height / 2.0f, background.transform.position.z);
		}
		// Set Text for match selected
		if (data.matchDef != null) {
			tab1Label.text = data.matchDef.objectivesText;
			tab2Label.text = data.matchDef.dossierText;

			// Get difficulty and available icons
			if (data.matchDef.matchData.isComplete || Singleton<PlayerDataManager>.Instance.difficultySelectMode) {
				difficultyToggle.SetActive(true);
				difficultyButtonGroup.SelectedIndex = Mathf.FloorToInt (Match.currentDifficulty - 1);
			} else {
				difficultyToggle.SetActive(false);
			}
		} else {
			tab1Label.text = "Test mission objectives";
			tab2Label.text = "Test mission dossier";
		}

		// With no match definition, falls back to definition 1 so the completion, AR and header
		// code below has data, while the tabs keep the test text.
		if (data.matchDef == null) {
			data.matchDef = Singleton<DefDataManager>.Instance.GetMatchDef (1);	
		}

		if (data.matchDef.matchData.isComplete) {
			highestCompletedDifficultyText.gameObject.SetActive(true);
			// For example, a highest completed difficulty of 2 shows the localized "Best", a line
			// break, and the localized text for key Difficulty_2.
			highestCompletedDifficultyText.text = Localization.Get ("Best") + ":\n" + Localization.Get ("Difficulty_" + data.matchDef.matchData.highestCompletedDifficulty); 
		} else {
			highestCompletedDifficultyText.gameObject.SetActive(false);
		}

		SetUpArButton(data);

		UpdateEditLoadoutButton();

		operationsImage.SetSprite("mission_details_header_" + data.matchDef.detailsHeaderImageId);

		mOnButtonOneClicked = data.buttonOneClicked;
		mOnButtonTwoClicked = data.buttonTwoClicked;

		// Must run after the tab labels are filled in, because the scroll lengths are measured
		// from their text.
		CalculateScrollBounds();

		// One-time hint, shown only before the AR tutorial is complete, and only when the distance
		// button is visible and clickable; SetUpArButton, called above, sets that from the
		// distance.
		if(!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_ENTER_AR_COMPLETE) && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.MOVE_TO_AR_RANGE_SHOWN) && arDistanceButton.gameObject.activeSelf && arDistanceButton.GetComponentInChildren<BoxCollider>().enabled)
		{
			ModalDialogManager.ShowOneButtonDialog(Localization.Get("DialogMoveToArRange"), Localization.Get("ButtonOkay"), null, "One Button Dialog");
			Singleton<PlayerDataManager>.Instance.SetFlag (FlagType.MOVE_TO_AR_RANGE_SHOWN);
		}
	}

	/// <summary>
	/// Sizes each tab's scroll area from the estimated height of its text plus 5 units above and
	/// below, compared with the info sprite's height. For example, text 120 high gives a content
	/// length of 130, and with a sprite 150 high, wheel and swipe scrolling are turned off. This
	/// method only ever disables scrolling; it never turns it back on.
	/// </summary>
	private void CalculateScrollBounds()
	{
		float buffer = 5.0f;
		Bounds bounds = tab1Label.GetEstimatedMeshBoundsForString(tab1Label.text);
		float boundsHeight = bounds.size.y + buffer * 2;
		scrollableAreaTab1.ContentLength = boundsHeight;
		scrollableAreaTab1.VisibleAreaLength = additionalInfoSprite.dimensions.y;
		
		if (boundsHeight <= additionalInfoSprite.dimensions.y)
		{
			scrollableAreaTab1.allowScrollWheel = false;
			scrollableAreaTab1.allowSwipeScrolling = false;
		}
		
		bounds = tab2Label.GetEstimatedMeshBoundsForString(tab2Label.text);
		boundsHeight = bounds.size.y + buffer * 2;
		scrollableAreaTab2.ContentLength = boundsHeight;
		scrollableAreaTab2.VisibleAreaLength = additionalInfoSprite.dimensions.y;
		
		if (boundsHeight <= additionalInfoSprite.dimensions.y)
		{
			scrollableAreaTab2.allowScrollWheel = false;
			scrollableAreaTab2.allowSwipeScrolling = false;
		}
	}
    
	/// <summary>
	/// Called with no argument, it reuses the data from the last call; otherwise it remembers the
	/// given data. The button stays hidden until the recon ability flag is set.
	/// </summary>
	void SetUpArButton(MatchSelectedData data = null)
	{
		if(data == null)
		{
			data = currentData;
		}
		else
		{
			currentData = data;
		}
		if(!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_ONE_UNLOCKED))
		{
			arDistanceButton.gameObject.SetActive(false);
		}
		else
		{
			arDistanceButton.gameObject.SetActive(true);
			Vector3 playerMarkerPosition                     = Singleton<LocationService>.Instance.playerMarker.transform.position;		
			// Rounded distance in world units between the mission location and the player marker,
			// shown with an "m" suffix.
			int distance                                     = Mathf.RoundToInt(Vector3.Distance(data.missionLocation, playerMarkerPosition));
			
			distanceToMission.text                           = distance + "m";
			
			// Out of range: the button becomes clickable and shows the threat icon, and particles
			// play until the player has clicked the indicator once.
			if(distance > GameManager.AR_RANGE)
			{
				arDistanceButton.GetComponentInChildren<BoxCollider>().enabled = true;

				missionDistanceSprite.SetSprite("threat_icon");

				if (missionDistanceSpriteTween == null) {
					// Pulses from half yellow to full yellow and back each second, looping
					// forever.
					missionDistanceSpriteTween = DOTween.To(() => missionDistanceSprite.color, x => missionDistanceSprite.color = x, Color.yellow, 1f).SetLoops(-1, LoopType.Yoyo).ChangeStartValue(Color.yellow * 0.5f).SetEase (Ease.InOutQuad);
				}

				if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.OUT_OF_RANGE_INDCIATOR_CLICKED))
				{
					outOfRangeParticleSystem.Play();
				}
				else
				{
					outOfRangeParticleSystem.Stop();
				}
			}
			else
			{
				// In range: the button is not clickable, the pulse is killed and cleared so it can
				// be recreated later, and a white checkmark at 0.4 scale is shown.
				arDistanceButton.GetComponentInChildren<BoxCollider>().enabled = false;

				missionDistanceSpriteTween.Kill();
				missionDistanceSpriteTween = null;
				missionDistanceSprite.color = Color.white;
				missionDistanceSprite.SetSprite("checkmark");
				tk2dExtensions.SetScaleXY(missionDistanceSprite, 0.4f, 0.4f);
				outOfRangeParticleSystem.Stop();
			}
		}
	}

	/// <summary>
	/// Records the click so the next refresh stops the out-of-range particles, then opens an
	/// explanation dialog whose second button shows the player's location.
	/// </summary>
	void ButtonArDistanceClicked()
	{
		Singleton<PlayerDataManager>.Instance.SetFlag (FlagType.OUT_OF_RANGE_INDCIATOR_CLICKED);
		Component modalObject = ModalDialogManager.ShowTwoButtonDialog(Localization.Get("DialogArExplanation"), Localization.Get("ButtonClose"), Localization.Get("ButtonWhereAmI"), null, ShowPlayerLocation, "Ar Distance Dialog");
		modalObject.transform.SetLocalPositionY(210);
	}
	
	/// <summary>
	/// Dismisses this popup and cancels the match selection before the operations view shows the
	/// player's location.
	/// </summary>
	void ShowPlayerLocation()
	{
		Singleton<PopupManager>.Instance.DismissPopup();

		Singleton<Operations>.Instance.CancelSelectedMatch();
		Singleton<Operations>.Instance.ShowPlayerLocation();
	}

	/// <summary>
	/// Particles play when a new array is unlocked or highlight is forced. They also play when the
	/// loadout tutorial is not done, the highest unlocked match id is above 1 and the player has
	/// more than 125 nanos; for example, 126 nanos with match 2 unlocked is enough.
	/// </summary>
	void UpdateEditLoadoutButton(bool highlight = false)
	{
		bool highlightButton =  !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE) && // First time tutorial is not on
								Singleton<PlayerDataManager>.Instance.highestUnlockedMatchData.matchDefId > 1 && // High unlocked match tier must be above 1
								Singleton<PlayerDataManager>.Instance.curNanos > 125; // Must have more than 125 nanos
		
		if(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.NEW_ARRAY_UNLOCKED) || highlightButton || highlight)
		{
			editLoadoutParticleSystem.Play();
		}
		else
		{
			editLoadoutParticleSystem.Stop();
		}
	}
	
	/// <summary>
	/// Stores the selected toggle index; ButtonTwoClicked turns it into the strength multiplier and
	/// the match difficulty.
	/// </summary>
	private void DifficultyUpdated(tk2dUIToggleButtonGroup group)
	{
		this.difficultyIndex = group.SelectedIndex;
	}
	
	/// <summary>
	/// Calls the caller's callback first, then always stacks the array loadout popup on top.
	/// </summary>
	void ButtonOneClicked()
	{
		if (mOnButtonOneClicked != null)
		{
			mOnButtonOneClicked();
		}

		PopupDataArrayLoadOut popupData = new PopupDataArrayLoadOut();	
		Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupArrayLoadOut>(popupData, true, 0.9f);
	}
	
	void ButtonTwoClicked()
	{
		// Starting needs at least one equipped array; otherwise the loadout button is highlighted
		// and a hint is shown instead.
		if(Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefs().Count > 0)
		{
			// Only Alter multiplier and match difficulty if currently in a mission with difficulty
			if (difficultyToggle.activeInHierarchy)
			{
				// Index 1 gives a multiplier of 1 + DIFFICULTY_INCREASE and difficulty 2; index 0
				// gives 1.0 and difficulty 1.
				WaveManager.strengthMultiplier = 1.0f + Match.DIFFICULTY_INCREASE * difficultyIndex;
				Match.currentDifficulty = difficultyIndex + 1;
			}
			else
			{
				WaveManager.strengthMultiplier = 1.0f;
				Match.currentDifficulty = 1;
			}

			// The popup is dismissed before the caller's callback runs.
			Singleton<PopupManager>.Instance.DismissPopup();
			if (mOnButtonTwoClicked != null)
			{
				mOnButtonTwoClicked();
			}
		}
		else
		{
			UpdateEditLoadoutButton (true);
			if(helpTextMessage == null)
			{
				GameObject notificationAsset = Resources.Load("TextMessageNotification") as GameObject;
				GameObject currentNotification = (GameObject)Instantiate(notificationAsset);
				
				helpTextMessage = currentNotification.GetComponent<TextMessageNotification>();
				helpTextMessage.gameObject.SetActive(false);
			}

			// Shows the equip-array narrative line and schedules the current notification to hide
			// after 5 seconds.
			if (!helpTextMessage.isActiveAndEnabled)
			{
				NarrativeManager.ShowLine("DialogMatchSelectedEquipArray");
				Singleton<NotificationManager>.Instance.SetNotificationDuration(5);
			}
		}
	}
    
	// Refresh the AR distance button periodically.
	protected void Update()
	{
		// Refreshes at most once per updateInterval (1 second), using the data stored by SetData.
		if(Time.time > nextUpdateTime)
		{
			SetUpArButton ();
			nextUpdateTime = Time.time + updateInterval;
		}
	}

	/// <summary>
	/// Closing also cancels the match selection, unlike button two, which only dismisses the popup.
	/// </summary>
	void ButtonCloseClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
		Singleton<Operations>.Instance.CancelSelectedMatch();
	}

	/// <summary>
	/// Stops the pulse tween and drops the stored callbacks.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		missionDistanceSpriteTween.Kill();
		mOnButtonOneClicked = null;
		mOnButtonTwoClicked = null;
	}

}
