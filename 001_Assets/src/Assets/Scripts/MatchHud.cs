/*
 * Runs the in-match heads-up display: the auric energy, HP and supply bars with their flash
 * tweens, the mission clock, reminder text, the AR button with its cooldown and range indicator,
 * and the radial panels for selected pulsars and EDC arrays. OnEnable sets the AR state from
 * Match.matchHudReset, refreshes buttons and bars, then subscribes handlers to button, Match,
 * SelectedPulsarState, EventManager and this class's own static events; OnDisable removes that
 * same set. Update refreshes the clock and range check once per second, counts down the AR
 * cooldown each frame and decays the bar shake. Start builds four paused colour tweens that the
 * handlers restart and OnDestroy kills. Static Trigger methods let other code raise this class's
 * static events without touching an instance.
 */
using UnityEngine;
using BEH.UnityUtils;
using DarkTonic.MasterAudio;
using System;
using System.Text;
using DG.Tweening;

public partial class MatchHud : MonoBehaviour 
{
  /// <summary>
  /// Cooldown in seconds applied when the HUD is re-enabled after its first enable in a match; also
  /// the denominator of the cooldown fill fraction in UpdateGoToArButtonTween.
  /// </summary>
  private const float AR_COOLDOWN_SECONDS = 40f;
  private const float AR_TWEEN_TIME = 1.5f;

  /// <summary>
  /// Every raise of these static events checks for null first, so raising one with no subscribers
  /// does nothing.
  /// </summary>
  public static event EventManager.VoidDelegate OnPauseButtonClicked;
  public static event EventManager.VoidDelegate OnPurchaseEdcArrayRadialClicked;
  public static event EventManager.VoidDelegate OnSelectedPulsarRadialClicked;
  public static event EventManager.VoidDelegate OnSelectedEdcArrayRadialClicked;
  public static event EventManager.VoidDelegate OnRepairSelectedPulsar;
  public static event EventManager.VoidDelegate OnSalvageSelectedPulsar;
  public static event EventManager.VoidDelegate OnAggroSelectedPulsar;
  public static event EventManager.VoidDelegate OnSalvageSelectedArray;
  /// <summary>
  /// This instance subscribes to OnNotEnoughSupply and OnNotEnoughAuric itself in OnEnable, so
  /// TriggerNotEnoughSupply and TriggerNotEnoughAuric reach NotEnoughSupply and NotEnoughAuric only
  /// while the HUD is enabled.
  /// </summary>
  public static event EventManager.VoidDelegate OnNotEnoughSupply;
  public static event EventManager.VoidDelegate OnNotEnoughAuric;
  
  public tk2dUIItem pauseButton;
  public tk2dUIItem arButton;
  public tk2dTextMesh pulsarPlacementLabel;
  private TextMessageNotification outOfRangeMessage;
  public EdcArrayPurchasePanel purchaseEdcArrayRadial;
  public SelectedPulsarPanel selectedPulsarRadial;
  public SelectedEdcArrayPanel selectedEdcArrayRadial;
  public tk2dUIProgressBar aeBar;
  public tk2dSlicedSprite aeBarBackground;
  public tk2dTextMesh aeCaption;
  /// <summary>
  /// Each tween field is created once in Start as paused and not auto-killed, so Restart can replay
  /// it any number of times; OnDestroy must kill it.
  /// </summary>
  private Tween mAeBarTween;
  public tk2dUIProgressBar hpBar;
  public tk2dSlicedSprite hpBarBackground;
  public tk2dTextMesh hpCaption;
  private Tween mHpBarTween;
  public tk2dUIProgressBar supplyBar;
  public tk2dSlicedSprite supplyBarBackground;
  public tk2dTextMesh supplyCaption;
  private Tween mSupplyBarTween;
  public tk2dTextMesh reminderText;
  private Tween mReminderTextTween;
  public tk2dTextMesh difficultyModifierText;
  public tk2dTextMesh missionTime;
  public tk2dTextMesh missionNumber;
  public tk2dUIProgressBar arCooldownBar;
  public UnitHudPanel unitHudPanel;
  public EdcArrayDetailsPanel edcArrayDetailsPanel;
  public GoToArButton goToArButton;
  public OutOfRangeArIndicator outOfRangeArIndicator;
  public tk2dSprite arFullTweenSprite;
  public CreatePulsarButton createPulsarButton;
  public Transform barsContainer;
  public tk2dTextMesh bombExplodesText;

  /// <summary>
  /// Update subtracts deltaTime times this from barShakeFactor; with the default 4 and a shake of 2
  /// set by the not-enough handlers, the shake lasts about 0.5 seconds.
  /// </summary>
  public float barShakeDecreaseFactor = 4f;
  public float barShakeFactor;

  public OffscreenIndicator playerMarkerOffscreenIndicator;

  public FollowSprite followSprite;
	  
	private tk2dCamera mCamera;																	// reference to the main camera

  /// <summary>
  /// Shared by the three bar handlers to build their "cur/max" captions; each clears it by setting
  /// Length to 0 before appending.
  /// </summary>
  private StringBuilder mStringBuilder = new StringBuilder(20);
	private bool mArReady;																					// enough time has elapsed to go to the ar
	private float mArCooldown;																			// current ar cooldown
	/// <summary>
	/// Once-per-second accumulators; Update subtracts 1 instead of resetting to 0, so leftover time
	/// carries over and the average rate stays at one per second on uneven frames.
	/// </summary>
	private float mCheckArRangeTimeS;
  private float mPlayTimeUpdateCurS;
  
  /// <summary>
  /// Scales the zoom fraction when offsetting the radial panels in z. With the default -10 and
  /// offset -5, fully zoomed in gives zoomPercent 1 and a term of -10 - (-5) = -5, fully zoomed out
  /// gives 0 - (-5) = 5; the pulsar panel subtracts this term and the EDC array panel adds it.
  /// </summary>
  public float selectedPulsarPanelZoomMultiplier = -10f;
  public float selectedPulsarPanelOffset = -5f;

	/// <summary>
	/// Localized text holds literal backslash-n sequences, which are turned into real line breaks
	/// for the label.
	/// </summary>
	protected virtual void Awake () 
  {
    LocateObjects();
    pulsarPlacementLabel.text = Localization.Get("PulsarPlacementReminder").Replace("\\n", "\n");
	}
	
  /// <summary>
  /// Scene lookups replace any panel references set in the inspector, and the same HUD camera is
  /// handed to the UnitHudPanel singleton. The error is logged when the tagged object carries no
  /// tk2dCamera.
  /// </summary>
  protected virtual void LocateObjects()
  {
    mCamera = GameObject.FindWithTag("MatchHudCamera").GetComponent<tk2dCamera>();
    if(mCamera == null)
    {
      Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
    }

    purchaseEdcArrayRadial = GameObject.FindObjectOfType<EdcArrayPurchasePanel>();
    selectedPulsarRadial = GameObject.FindObjectOfType<SelectedPulsarPanel>();
    selectedEdcArrayRadial = GameObject.FindObjectOfType<SelectedEdcArrayPanel>();

    unitHudPanel = UnitHudPanel.Instance;
    unitHudPanel.mCamera = mCamera;
  }
  
  public void Start()
  {
    // ChangeStartValue pins each tween's start colour, so every Restart flashes from red, white or
    // cyan to clear instead of starting from whatever colour is current. Setting the colour to
    // clear right after each tween is built keeps the backgrounds hidden until their first flash.
    mHpBarTween = DOTween.To
    (
      () => hpBarBackground.color, // getter
      x => hpBarBackground.color = x, // setter
      Color.clear, // destination
      1f // duration
    )
    .ChangeStartValue(Color.red)
    .SetAutoKill(false)
    .Pause();
    hpBarBackground.color = Color.clear;

    mAeBarTween = DOTween.To
    (
      () => aeBarBackground.color, // getter
      x => aeBarBackground.color = x, // setter
      Color.clear, // destination
      1f // duration
    )
    .ChangeStartValue(Color.white)
    .SetAutoKill(false)
    .Pause();
    aeBarBackground.color = Color.clear;

    mSupplyBarTween = DOTween.To
    (
      () => supplyBarBackground.color, // getter
      x => supplyBarBackground.color = x, // setter
      Color.clear, // destination
      1f // duration
    )
    .ChangeStartValue(Color.white)
    .SetAutoKill(false)
    .Pause();
    supplyBarBackground.color = Color.clear;
    
    // Fades the reminder from cyan to clear over 4.5 seconds; InQuint keeps it nearly opaque for
    // most of that time and then fades it quickly at the end.
    mReminderTextTween = DOTween.To
    (
      () => reminderText.color, // getter
      x => reminderText.color = x, // setter
      Color.clear, // destination
      4.5f // duration
    )
    .ChangeStartValue(MatchColors.ClandestineCyan)
    .SetEase(Ease.InQuint)
    .SetAutoKill(false)
    .Pause();
    reminderText.color = Color.clear;
  }
  
	private void Update () 
  {
    mPlayTimeUpdateCurS += Time.deltaTime;
    if(mPlayTimeUpdateCurS >= 1f)
    {
      mPlayTimeUpdateCurS -= 1f;
      // Match def 10 shows a countdown from Match.BOMB_MATCH_TIME, clamped at 0; other matches
      // show elapsed play time. For example, a limit of 300 with 290 seconds played shows 10
      // seconds, and 310 played shows 0.
      if(Singleton<Match>.Instance.currentMatchDef.defId == 10)
      {
        missionTime.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Max(0, Match.BOMB_MATCH_TIME - Singleton<Match>.Instance.dataStats.ReadValue(GameStatType.MATCH_PLAYTIME)));
      }
      else
      {
        missionTime.text = Helpers.FormatTimeMinutesAndSeconds(Singleton<Match>.Instance.dataStats.ReadValue(GameStatType.MATCH_PLAYTIME));
      }
    }

    mCheckArRangeTimeS += Time.deltaTime;
    if(mCheckArRangeTimeS >= 1f)
    {
      mCheckArRangeTimeS -= 1f;
      CheckArRangeAndCreatePulsarButton();
    }

    // While not ready, the cooldown fill is redrawn every frame. When the count reaches zero, the
    // button is marked ready, redrawn once more to hide the fill, and unlocked.
    if(!mArReady)
    {
      mArCooldown -= Time.deltaTime;
      UpdateGoToArButtonTween();
      if(mArCooldown <= 0f)
      {
        mArReady = true;

        UpdateGoToArButtonTween();
        
        // The overlay's visibility is checked before it is hidden below, so the ready flash plays
        // only when the button had actually been locked; reversing the order would stop the flash
        // from ever playing.
        if(goToArButton.disabledOverlaySprite.gameObject.activeInHierarchy)
        {
          DOTween.To(() => arFullTweenSprite.color, x => arFullTweenSprite.color = x, Color.white, 0.5f).ChangeStartValue(Color.clear).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetAutoKill(true).Play();
        }

        goToArButton.disabledOverlaySprite.gameObject.SetActive(false);
        arButton.GetComponent<tk2dUIItem>().enabled = true;
      }
    }
    
    if(barShakeFactor > 0)
    {
      // Each frame offsets the bars by a random 0..barShakeFactor on both axes while the factor
      // decays.
      barsContainer.transform.SetLocalPositionX(UnityEngine.Random.Range(0, barShakeFactor));
      barsContainer.transform.SetLocalPositionY(UnityEngine.Random.Range(0, barShakeFactor));
      barShakeFactor -= Time.deltaTime * barShakeDecreaseFactor;
    }
    else
    {
      // Snaps the bars back to their rest position and clamps any negative leftover from the last
      // decay step to 0.
      barsContainer.transform.localPosition = Vector3.zero;
      barShakeFactor = 0;
    }
	}

  /// <summary>
  /// Does nothing if no object named Nuncio_Mesh exists; otherwise points at it for 13 seconds.
  /// </summary>
  private void SetNuncioPointer()
  {
    GameObject nuncio = GameObject.Find("Nuncio_Mesh");
    if (nuncio != null)
    {
      SetFollowSprite(nuncio.transform, 13, Localization.Get("CH_NUNCIO"));
    }
  }

  public void SetEunomiaPointer()
  {
    GameObject eunomiaDeathmask = GameObject.Find("DeadProbe_Mesh");
    if(eunomiaDeathmask != null)
    {
      SetFollowSprite(eunomiaDeathmask.transform, 7, Localization.Get("CH_EUNOMIA"));
    }
  }

  /// <summary>
  /// The sprite is placed at Match.FAR_POSITION before it is activated, so it starts from there
  /// rather than wherever it was left, and its label is set to the given name. TurnOffFollowSprite
  /// is scheduled after the given number of seconds.
  /// </summary>
  private void SetFollowSprite(Transform t, float duration, string name)
  {
    followSprite.transform.position = Match.FAR_POSITION;
    followSprite.target = t;
    followSprite.gameObject.SetActive(true);
    followSprite.GetComponentInChildren<tk2dTextMesh>().text = name;
    this.CallActionDelayed(TurnOffFollowSprite, duration);
  }

  private void TurnOffFollowSprite()
  {
    followSprite.gameObject.SetActive(false);
  }

	/// <summary>
	/// The range indicators are updated only when the recon flag is set and the match is running;
	/// otherwise they keep their previous state. Separately, the create-pulsar button is forced on
	/// once play time passes 60 seconds, whatever CheckPulsarButton decided.
	/// </summary>
	private void CheckArRangeAndCreatePulsarButton()
	{
		if(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_ONE_UNLOCKED) && Singleton<Match>.Instance.matchRunning)
		{
  		if(Singleton<Match>.Instance.IsPlayerOutOfRange())
  		{
  			SetOutOfRange(true);
  		}
  		else
  		{
  			SetOutOfRange(false);
  		}
		}
    
    if(!createPulsarButton.gameObject.activeInHierarchy && Singleton<Match>.Instance.dataStats.ReadValue(GameStatType.MATCH_PLAYTIME) > 60f)
    {
      createPulsarButton.gameObject.SetActive(true);
    }
	}

  /// <summary>
  /// The indicator shows only above difficulty 1. The key is built from the float value, e.g. 2
  /// gives "Difficulty_2".
  /// </summary>
  private void UpdateDifficultyModifierText()
  {
    if (Match.currentDifficulty > 1)
    {
      difficultyModifierText.gameObject.SetActive(true);
      
      float diff = Match.currentDifficulty;
      difficultyModifierText.text = Localization.Get("Difficulty_" + diff);
    }
    else
    {
      difficultyModifierText.gameObject.SetActive(false);
    }
  }

  private void UpdateDebugTextMeshVisibility()
  {
      missionNumber.gameObject.SetActive(true);
      missionNumber.text = Singleton<Match>.Instance.currentMatchDef.name;
  }

  /// <summary>
  /// Each enable makes the point-zero pulsar vulnerable again and clears the shake. If
  /// matchHudReset is false, this is the first enable since match start: the AR becomes ready on
  /// the next Update, because the cooldown is 0 while mArReady is false, and defs 14 and 15
  /// schedule the Nuncio pointer after 13 or 5 seconds. The flag is then set, so later enables lock
  /// the AR button for the full cooldown.
  /// </summary>
  private void OnEnable()
  {
    TurnOffFollowSprite();
    Singleton<MatchManager>.Instance.PointZeroPulsar.invincible = false;
    UpdateDebugTextMeshVisibility();
    UpdateDifficultyModifierText();

    barShakeFactor = 0f;
    arCooldownBar.transform.parent.gameObject.SetActive(false);
    mArReady = false;

    if(!Singleton<Match>.Instance.matchHudReset)
    {
      if (Singleton<Match>.Instance.currentMatchDef.defId == 14)
      {
        this.CallActionDelayed(SetNuncioPointer, 13);
      }
      else if (Singleton<Match>.Instance.currentMatchDef.defId == 15)
      {
        this.CallActionDelayed(SetNuncioPointer, 5);
      }
      
      mArCooldown = 0f;
      Singleton<Match>.Instance.matchHudReset = true;
    }
    else
    {
      goToArButton.disabledOverlaySprite.gameObject.SetActive(true);
      arButton.GetComponent<tk2dUIItem>().enabled = false;
      mArCooldown = AR_COOLDOWN_SECONDS;
    }

    if(Singleton<Match>.Instance.currentMatchDef.defId == 10)
    {
      missionTime.color = Color.red;
      bombExplodesText.gameObject.SetActive(true);
    }
    else
    {
      missionTime.color = MatchColors.ClandestineCyan;
      bombExplodesText.gameObject.SetActive(false);
    }
    
    edcArrayDetailsPanel.CacheData();
    CheckArButton(); // Check to make sure the locked status of the ar button matches the gamestate
    CheckPulsarButton();
    SetBarValues();

    // Every subscription here has a matching removal in OnDisable; add or remove handlers in both
    // places, or repeated enabling will stack duplicate handlers.
    pauseButton.OnClick += PauseButtonClicked;
    arButton.OnClick += ArButtonClicked;
    outOfRangeArIndicator.item.OnClick += HandleOutOfRangeArIndicatorClicked;

    Match.OnAuricEnergyModified += AuricEnergyModified;
    Match.OnPlayerHpModified += PlayerHpModified;
    Match.OnSupplyModified += SupplyModified;

    Match.OnMatchStarted += HandleOnMatchStarted;
    Match.OnMatchPaused += HandleOnMatchPaused;
    Match.OnMatchUnpaused += HandleOnMatchUnpaused;
    
    SelectedPulsarState.OnUpdateEdcArrayButtonPanel += UpdateEdcArrayButtons;
    SelectedPulsarState.OnShowEdcArrayPanel += ShowEdcArrayPanel;
    SelectedPulsarState.OnResetEdcArrayButtonStates += ResetEdcArrayButtonStates;
    SelectedPulsarState.OnHideEdcArrayPanel += HideEdcArrayPurchasePanel;
    SelectedPulsarState.OnSetSelectedPulsarPanel += SetSelectedPulsarPanel;
    SelectedPulsarState.OnSetSelectedEdcArrayPanel += SetSelectedEdcArrayPanel;

    OnNotEnoughSupply += NotEnoughSupply;
    OnNotEnoughAuric += NotEnoughAuric;

    EventManager.OnShowEdcArrayDetails += ShowEdcArrayDetails;
    EventManager.OnShowReminderMessage += ShowReminderText;
  }

  private void OnDisable()
  {
    pauseButton.OnClick -= PauseButtonClicked;
    arButton.OnClick -= ArButtonClicked;
    outOfRangeArIndicator.item.OnClick -= HandleOutOfRangeArIndicatorClicked;

    Match.OnAuricEnergyModified -= AuricEnergyModified;
    Match.OnPlayerHpModified -= PlayerHpModified;
    Match.OnSupplyModified -= SupplyModified;
    
    Match.OnMatchStarted -= HandleOnMatchStarted;
    Match.OnMatchPaused -= HandleOnMatchPaused;
    Match.OnMatchUnpaused -= HandleOnMatchUnpaused;
    
    SelectedPulsarState.OnUpdateEdcArrayButtonPanel -= UpdateEdcArrayButtons;
    SelectedPulsarState.OnShowEdcArrayPanel -= ShowEdcArrayPanel;
    SelectedPulsarState.OnResetEdcArrayButtonStates -= ResetEdcArrayButtonStates;
    SelectedPulsarState.OnHideEdcArrayPanel -= HideEdcArrayPurchasePanel;
    SelectedPulsarState.OnSetSelectedPulsarPanel -= SetSelectedPulsarPanel;
    SelectedPulsarState.OnSetSelectedEdcArrayPanel -= SetSelectedEdcArrayPanel;

    OnNotEnoughSupply -= NotEnoughSupply;
    OnNotEnoughAuric -= NotEnoughAuric;

    EventManager.OnShowEdcArrayDetails -= ShowEdcArrayDetails;
    EventManager.OnShowReminderMessage -= ShowReminderText;
  }
  
  /// <summary>
  /// Tweens the map camera to the minimum match camera height over 0.3 seconds.
  /// </summary>
  private void ZoomIn()
  {
    Singleton<DragMap>.Instance.TweenCameraToHeight(Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight, 0.3f);
  }

	private void GoToAr()																// raised when the go ar button is clicked
	{
    // Input is re-enabled before the tactical state machine switches to ARState, and the tutorial
    // is told only after the switch.
    Singleton<InputManager>.Instance.SetInputActive(true);
    TacticalStateMachine.Instance.Goto(TacticalStateType.ARState);
    TutorialManager.TriggerOnTutorialEnterAr();
	}

  /// <summary>
  /// Keeps Match.inArRange as the inverse of the argument. Also swaps the AR button for the
  /// out-of-range indicator and shows the player offscreen marker only while in range.
  /// </summary>
  private void SetOutOfRange(bool outOfRange)
  {
    Singleton<Match>.Instance.inArRange = !outOfRange;
    // Read before the indicator is hidden: true only when the indicator was showing and the player
    // is now back in range, which is the case that plays the flash.
    bool wasOutOfRange = outOfRangeArIndicator.gameObject.activeInHierarchy && !outOfRange;
    goToArButton.gameObject.SetActive(!outOfRange);
    outOfRangeArIndicator.gameObject.SetActive(outOfRange);
		if(wasOutOfRange && arFullTweenSprite != null)
		{
    	DOTween.To(() => arFullTweenSprite.color, x => arFullTweenSprite.color = x, Color.white, 0.5f).ChangeStartValue(Color.clear).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetAutoKill(true).Play();
		}
    if(outOfRange)
    {
      playerMarkerOffscreenIndicator.gameObject.SetActive(false);
    }
    else
    {
      playerMarkerOffscreenIndicator.gameObject.SetActive(true);
      // The marker's camera and target are set once, on the first time it is shown, and reused
      // after that.
      if(playerMarkerOffscreenIndicator.followTransform == null)
      {
        playerMarkerOffscreenIndicator.SetCamera(mCamera);
        playerMarkerOffscreenIndicator.followTransform = Singleton<LocationService>.Instance.playerMarker.transform;
      }
    }
  }
  
	/// <summary>
	/// Does nothing unless the match is running. Otherwise it raises OnPauseButtonClicked, pauses
	/// the match, and shows a three-button dialog with this match def's objectives text. The
	/// delegate order quit, restart, resume matches the label order below.
	/// </summary>
	private void PauseButtonClicked()														// raised when the pause button is clicked
	{
		if(Singleton<Match>.Instance.matchRunning)
		{
			if(OnPauseButtonClicked != null)
			{
				OnPauseButtonClicked();
			}

			Singleton<Match>.Instance.Pause();
			
			DialogDataThreeButtons pauseDialogData = new DialogDataThreeButtons(
          Localization.Get("MatchObjectives_" + Singleton<Match>.Instance.currentMatchDef.defId), 
				new EventManager.VoidDelegate(QuitMatchYesClicked), 
				new EventManager.VoidDelegate(QuitMatchRestartClicked), 
				new EventManager.VoidDelegate(QuitMatchNoClicked), 
				Localization.Get("DialogMatchPausedQuit"), 
				Localization.Get("DialogMatchPausedRestart"), 
				Localization.Get("DialogMatchPausedResume"));

			pauseDialogData.transitionType = UiTransitionType.None;

      Singleton<ModalDialogManager>.Instance.ShowDialog<DialogThreeButtons>("Match HUD Pause Button Clicked", pauseDialogData, true, 0.7f);
		}
	}

  /// <summary>
  /// Unity calls this with true when the application loses focus to the background; it reuses the
  /// pause-button path, which does nothing if the match is not running.
  /// </summary>
  public void OnApplicationPause(bool pause)
  {
    if (pause)
    {
      PauseButtonClicked();
    }
  }

  private void QuitMatchNoClicked()
	{
      pauseButton.gameObject.SetActive(true);
			Singleton<Match>.Instance.Unpause();
	}

  /// <summary>
  /// Cleanup runs before StartMatch so the restarted match begins from a cleared state.
  /// </summary>
  private void QuitMatchRestartClicked()
	{
			pauseButton.gameObject.SetActive(true);
      Singleton<Match>.Instance.CleanupMatch();
      Singleton<Match>.Instance.StartMatch();
	}
  
  private void QuitMatchYesClicked()
  {
		Session.Log("Quit match clicked on match HUD");

    Singleton<Match>.Instance.QuitGame(null);
		pauseButton.gameObject.SetActive(true);
  }
  
  /// <summary>
  /// The index is ignored: these three handlers raise payload-free events, so listeners cannot tell
  /// which radial button was pressed.
  /// </summary>
  private void PurchaseEdcArrayRadialClicked(int index)									// raised when an edc array radial button is clicked
  {
    if(OnPurchaseEdcArrayRadialClicked != null)
    {
      OnPurchaseEdcArrayRadialClicked();
    }
  }

  private void SelectedPulsarRadialClicked(int index)									// raised when a selected pulsar radial button is clicked
  {
    if(OnSelectedPulsarRadialClicked != null)
    {
      OnSelectedPulsarRadialClicked();
    }
  }

  private void SelectedEdcArrayRadialClicked(int index)									// raised when a selected edc array radial button is clicked
  {
    if(OnSelectedEdcArrayRadialClicked != null)
    {
      OnSelectedEdcArrayRadialClicked();
    }
  }

  /// <summary>
  /// Moves the cooldown clip only while the button is active. Fill y runs from -1 to 0 as the
  /// cooldown elapses: with 30 of 40 seconds left, the fraction is 10 / 40 = 0.25 and y is -0.75;
  /// Lerp clamps the overshoot when the cooldown drops below zero. Once ready, y is set back to -1.
  /// </summary>
  private void UpdateGoToArButtonTween()													// the tween that chanes the button cooldown animation
  {
    if (goToArButton.gameObject.activeInHierarchy)
    {
      if (mArReady)																									// ar  ready, make the clipped sprite not visible
      {
        Rect rect = goToArButton.cooldownClippedSprite.ClipRect;
        rect.y = -1.0f;
        goToArButton.cooldownClippedSprite.ClipRect = rect;
      }
      else																													// ar not ready, update the clipped sprite size
      {
        Rect rect = goToArButton.cooldownClippedSprite.ClipRect;
        rect.y = Mathf.Lerp(-1f, 0f, (AR_COOLDOWN_SECONDS - mArCooldown) / AR_COOLDOWN_SECONDS);
        goToArButton.cooldownClippedSprite.ClipRect = rect;
      }
    }
  }
  
  /// <summary>
  /// Match start makes the AR available at once and clears matchHudReset, so the next OnEnable is
  /// treated as the first one for this match. It then resyncs the AR button, bars and EDC details
  /// cache.
  /// </summary>
  private void HandleOnMatchStarted()
  {
    mArCooldown = 0f;
    mArReady = true;

    UpdateGoToArButtonTween();
    goToArButton.disabledOverlaySprite.gameObject.SetActive(false);
    arButton.GetComponent<tk2dUIItem>().enabled = true;

    Singleton<Match>.Instance.matchHudReset = false;
    UpdateDifficultyModifierText();
    
    CheckArButton(); // Check to make sure the locked status of the ar button matches the gamestate
    SetBarValues();
    edcArrayDetailsPanel.CacheData();
  }

  private void HandleOutOfRangeArIndicatorClicked()
  {
    // Ignored while paused; otherwise it pauses the match and hands Unpause to the popup as its
    // close callback.
    if(!Singleton<Match>.Instance.paused)
    {
      Singleton<Match>.Instance.Pause();
      
      string calShortDesc = Localization.Get("PopupAROutOfRangeCalibratedHelp");
      string uncalShortDesc = Localization.Get("PopupAROutOfRangeUncalibratedHelp");
      
      PopupDataAROutOfRange outOfRangeData = new PopupDataAROutOfRange(calShortDesc, uncalShortDesc, Singleton<Match>.Instance.Unpause);
      Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupAROutOfRange>(outOfRangeData, true, 0.9f);
    }
  }
  
  private void CheckArButton()
  { //check if we should have the ar button shown
    // Shown while the match is running and either the recon flag is set or match data 5 is
    // unlocked.
    if ((Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_ONE_UNLOCKED) || Singleton<PlayerDataManager>.Instance.GetMatchData(5).isUnlocked) && Singleton<Match>.Instance.matchRunning)
    {
      arButton.gameObject.SetActive(true);
    }
    else
    {
      arButton.gameObject.SetActive(false);
    }
  }

  private void CheckPulsarButton()
  {
    // Registers this HUD's button with TutorialManager only if none is registered yet, so the
    // first registration is kept.
    if (Singleton<TutorialManager>.Instance.createPulsarButton == null)
    {
      Singleton<TutorialManager>.Instance.createPulsarButton = createPulsarButton;
    }
    
    // Check to make sure the locked status of the pulsar button matches the gamestate
    if ((Singleton<PlayerDataManager>.Instance.GetMatchData(1).isComplete || Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE)) && Singleton<Match>.Instance.matchRunning)
    {
      createPulsarButton.gameObject.SetActive(true);
    }
    else
    {
      createPulsarButton.gameObject.SetActive(false);
    }
  }
  
  private void HandleOnMatchPaused()
  {
    
  }
  
  private void HandleOnMatchUnpaused()
  {
    
  }
  
  /// <summary>
  /// Passing a delta of 0 makes none of the three handlers restart a tween. This matters because
  /// OnEnable can run before Start has created the tweens. HP values are cast to int and truncated,
  /// e.g. 99.7 becomes 99. The bars are refreshed only when a point-zero pulsar exists, but both
  /// pools are added either way.
  /// </summary>
  private void SetBarValues()																				// sets all the match bar values at once
  {
    if (Singleton<MatchManager>.Instance.PointZeroPulsar != null)
    {
      AuricEnergyModified(0, Singleton<Match>.Instance.curAuricEnergy, Singleton<Match>.Instance.maxAuricEnergy);
      PlayerHpModified(0, (int)Singleton<MatchManager>.Instance.PointZeroPulsar.curHp, (int)Singleton<MatchManager>.Instance.PointZeroPulsar.maxHp);
      SupplyModified(0, Singleton<Match>.Instance.curSupply, Singleton<Match>.Instance.maxSupply);
    }
    PoolManager.Add(FloatingDeltaPanel.Instance.pool);
    PoolManager.Add(OffscreenIndicatorPanel.Instance.pool);
  }
  
  /// <summary>
  /// Flashes only on a gain of at least 2, since delta is compared with 1, and only while not full.
  /// For example, current 45 and max 100 set the bar to 0.45 with caption "45/100".
  /// </summary>
  private void AuricEnergyModified(int delta, int curAuricEnergy, int maxAuricEnergy)
  {
    if (delta > 1f && curAuricEnergy < maxAuricEnergy)
    {
      mAeBarTween.Restart();
    }
    aeBar.Value = (float)curAuricEnergy / (float)maxAuricEnergy;
    mStringBuilder.Length = 0;
    mStringBuilder.Append(curAuricEnergy.ToString());
    mStringBuilder.Append("/");
    mStringBuilder.Append(maxAuricEnergy.ToString());
    aeCaption.text = mStringBuilder.ToString();
  }
  
  /// <summary>
  /// Only a loss flashes the HP bar; a heal or a 0 delta just updates the value and caption.
  /// </summary>
  private void PlayerHpModified(int delta, int curHp, int maxHp)
  {
    if (delta < 0)
    {
      mHpBarTween.Restart();
    }
    hpBar.Value = (float)curHp / (float)maxHp;
    mStringBuilder.Length = 0;
    mStringBuilder.Append(curHp.ToString());
    mStringBuilder.Append("/");
    mStringBuilder.Append(maxHp.ToString());
    hpCaption.text = mStringBuilder.ToString();
  }
  
  /// <summary>
  /// Any nonzero change, up or down, flashes the supply bar.
  /// </summary>
  private void SupplyModified(int delta, int curSupply, int maxSupply)
  {
    if (delta != 0)
    {
      mSupplyBarTween.Restart();
    }
    supplyBar.Value = (float)curSupply / (float)maxSupply;
    mStringBuilder.Length = 0;
    mStringBuilder.Append(curSupply.ToString());
    mStringBuilder.Append("/");
    mStringBuilder.Append(maxSupply.ToString());
    supplyCaption.text = mStringBuilder.ToString();
  }
  
  private void CheckNotEnoughSupply()
  {
    // Tests the supply needed for one pulsar and runs the full shortage feedback if there is not
    // enough.
    if (!Singleton<Match>.Instance.EnoughSupply(Match.PULSAR_SUPPLY))
    {
      NotEnoughSupply();
    }
  }
  
  /// <summary>
  /// For match defs above 1, the salvage-pulsar tutorial starts if it is not yet complete. The
  /// shortage is then shown by flashing the supply bar, starting a shake of 2, showing a reminder
  /// and playing a sound at the audio listener mover.
  /// </summary>
  private void NotEnoughSupply()
  {
		if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_SALVAGE_PULSAR_COMPLETE) && Singleton<Match>.Instance.currentMatchDef.defId > 1)
		{
			Singleton<TutorialManager>.Instance.StartTutorial(TutorialConstants.TUTORIAL_SALVAGE_PULSAR);
		}

    mSupplyBarTween.Restart();
		barShakeFactor = 2;
		ShowReminderText(Localization.Get("NotEnoughCharge"));
    MasterAudio.PlaySound3DAndForget("ui_not_enough_energy", Singleton<AudioListenerMover>.Instance.gameObject.transform);
  }

  private void NotEnoughAuric()
  {
    mAeBarTween.Restart();
		barShakeFactor = 2;
    ShowReminderText(Localization.Get("NotEnoughAuric"));
    MasterAudio.PlaySound3DAndForget("ui_not_enough_auric", Singleton<AudioListenerMover>.Instance.gameObject.transform);
  }

	/// <summary>
	/// Restarting the tween replays the whole cyan-to-clear fade, so a new message shows at full
	/// strength even if an earlier one was still fading.
	/// </summary>
	public void ShowReminderText(string text)
	{
		reminderText.text = text;
		mReminderTextTween.Restart();
	}

  public void ShowPulsarPlacementLabel(bool show)
  {
    pulsarPlacementLabel.gameObject.SetActive(show);
  }
  
  /// <summary>
  /// The tweens were created with auto-kill off, so they must be killed here; Kill(false) stops
  /// them without jumping to their end colours.
  /// </summary>
  protected virtual void OnDestroy()
  {
    if (mHpBarTween != null)
    {
      mHpBarTween.Kill(false);
    }
    if (mAeBarTween != null)
    {
      mAeBarTween.Kill(false);
    }
    if (mSupplyBarTween != null)
    {
      mSupplyBarTween.Kill(false);
    }
    if (mReminderTextTween != null)
    {
      mReminderTextTween.Kill(false);
    }
  }

  /// <summary>
  /// A null array hides the panel. An array with no pulsar owner returns early and leaves the panel
  /// as it was. Otherwise the panel is placed at the owner pulsar with a zoom-dependent z offset;
  /// zoomPercent is 1 minus the zoomed-out fraction, clamped by Lerp to 0..1.
  /// </summary>
  private void SetSelectedEdcArrayPanel(EdcArray selectedEdcArray)
  {
    if(selectedEdcArray == null)
    {
      selectedEdcArrayRadial.Disable();
      return;
    }
    
    if(selectedEdcArray.pulsarOwner == null)
    {
      return;
    }
    
    Vector3 pos = selectedEdcArray.pulsarOwner.transform.position;
    float zoomPercent = Mathf.Lerp(1, 0, Singleton<DragMap>.Instance.CurrentZoomedOutPercent());
    pos.z += zoomPercent * selectedPulsarPanelZoomMultiplier - selectedPulsarPanelOffset;
    selectedEdcArrayRadial.UpdateButtons(mCamera, pos);
    
    
    selectedEdcArrayRadial.Enable();
  }

  /// <summary>
  /// A null pulsar hides the panel. The pulsar is handed the panel's HP text mesh only after the
  /// panel is enabled.
  /// </summary>
  private void SetSelectedPulsarPanel(Pulsar selectedPulsar)
  {
    if(selectedPulsar == null)
    {
      selectedPulsarRadial.Disable();
      return;
    }
    
    
    Vector3 pos = selectedPulsar.transform.position;
    float zoomPercent = Mathf.Lerp(1, 0, Singleton<DragMap>.Instance.CurrentZoomedOutPercent());
    pos.z -= zoomPercent * selectedPulsarPanelZoomMultiplier - selectedPulsarPanelOffset;
    selectedPulsarRadial.UpdateButtons(mCamera, pos);
    selectedPulsarRadial.SetPointZero(selectedPulsar is PointZeroPulsar);
    
    selectedPulsarRadial.Enable();
    selectedPulsar.SetPulsarHpTextMesh(selectedPulsarRadial.hpTextMesh);
  }
  
  private void UpdateEdcArrayButtons()
  {
    
  }

  /// <summary>
  /// Button layout and reset happen before Enable, and the panel then follows the world position
  /// through the HUD camera.
  /// </summary>
  private void ShowEdcArrayPanel(Vector3 worldPosition)
  {
    purchaseEdcArrayRadial.UpdateButtons(mCamera, worldPosition);
    purchaseEdcArrayRadial.ResetButtons();
    purchaseEdcArrayRadial.Enable();

    GuiBase.SetFollowPosition(mCamera, purchaseEdcArrayRadial.transform, worldPosition);
  }

  private void ResetEdcArrayButtonStates()
  {
    
  }

  private void HideEdcArrayPurchasePanel()
  {
    purchaseEdcArrayRadial.Disable();
  }

  /// <summary>
  /// These static Trigger methods let code without a MatchHud reference raise the matching static
  /// events.
  /// </summary>
  public static void TriggerRepairSelectedPulsar()
  {
    if (OnRepairSelectedPulsar != null)
    {
      OnRepairSelectedPulsar();
    }
  }

  public static void TriggerSalvageSelectedPulsar()
  {
    if (OnSalvageSelectedPulsar != null)
    {
      OnSalvageSelectedPulsar();
    }
  }

  public static void TriggerAggroSelectedPulsar()
  {
    if (OnAggroSelectedPulsar != null)
    {
      OnAggroSelectedPulsar();
    }
  }

  public static void TriggerSalvageSelectedArray()
  {
    if (OnSalvageSelectedArray != null)
    {
      OnSalvageSelectedArray();
    }
  }

  public static void TriggerNotEnoughSupply()
  {
    if (OnNotEnoughSupply != null)
    {
      OnNotEnoughSupply();
    }
  }

  public static void TriggerNotEnoughAuric()
  {
    if (OnNotEnoughAuric != null)
    {
      OnNotEnoughAuric();
    }
  }

  /// <summary>
  /// The panel is activated before SetUp, so SetUp runs on an active object.
  /// </summary>
  private void ShowEdcArrayDetails(bool show, int edcArrayDefId, bool showOnRightSide, BuffStats buffStats)
  {
    if (show)
    {
      edcArrayDetailsPanel.gameObject.SetActive(true);
      edcArrayDetailsPanel.SetUp(edcArrayDefId, showOnRightSide, buffStats);
    }
    else
    {
      edcArrayDetailsPanel.gameObject.SetActive(false);
    }
  }
}
