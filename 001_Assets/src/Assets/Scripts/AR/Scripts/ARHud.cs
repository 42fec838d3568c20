/*
 * Drives the augmented-reality HUD: the resource bars, the recon ability buttons, the pause dialog
 * and the screen-static overlay that opens and closes an AR session. EnterAr resets the abilities,
 * fills the bars and shows full static with instructions, then waits for the calibrate handler.
 * HandleCalibrated fades the static and instructions out and starts a session clock in Update.
 * When the clock reaches MAX_AR_TIME, Update fades the static back in and returns to the map
 * state. Match events keep the bars current, and the bars' flash tweens are built paused in Start,
 * replayed on change and killed in OnDestroy.
 */
using System;
using System.Linq;

using UnityEngine;
using DG.Tweening;

public class ARHud : MonoBehaviour
{
    /// <summary>
    /// Length of one AR session in the units of Time.deltaTime, which are seconds. At 60 frames per
    /// second the clock reaches 25 after about 1500 counted frames.
    /// </summary>
    const float MAX_AR_TIME = 25f;

    public tk2dUIItem pauseButton;
	public tk2dUIItem mapButton;
    public ReconTargetReticule reconTargetReticule;

    // Static - demanifest gimmick.
    [SerializeField]
    public GameObject screenStatic;

    /// <summary>
    /// Raised by PauseButtonClicked before the match is paused and the dialog is shown; it is
    /// skipped when no listener is attached.
    /// </summary>
    public static event EventManager.VoidDelegate OnPauseButtonClicked;

	//Progress Bars.
	public tk2dUIProgressBar aeBar;
	public tk2dSlicedSprite aeBarBackground;
	public tk2dTextMesh aeCaption;
	/// <summary>
	/// Each bar tween is created in Start with auto-kill off, so it survives completion and can be
	/// replayed with Restart on every change; OnDestroy must kill it.
	/// </summary>
	DG.Tweening.Tween mAeBarTween;
	
	public tk2dUIProgressBar hpBar;
	public tk2dSlicedSprite hpBarBackground;
	public tk2dTextMesh hpCaption;
	DG.Tweening.Tween mHpBarTween;

	public tk2dUIProgressBar supplyBar;
	public tk2dSlicedSprite supplyBarBackground;
	public tk2dTextMesh supplyCaption;
	DG.Tweening.Tween mSupplyBarTween;
	
	public tk2dBaseSprite arInstructionBg;
	public tk2dSpriteAnimator arInstructionAnimation;

    // Recon Abilities.
    public int selectedReconAbility = 0;
    public tk2dUIItem reconAbilityOneButton;
    public tk2dUIItem reconAbilityTwoButton;
    public tk2dUIItem reconAbilityThreeButton;
    public tk2dSprite reconAbilityOneSprite;
    public tk2dSprite reconAbilityTwoSprite;
    public tk2dSprite reconAbilityThreeSprite;

    // Temp text for signal lost.
    public tk2dTextMesh signalText;

    // Temp text for messages from master.
    public tk2dTextMesh reminderText;
    DG.Tweening.Tween mReminderTextTween;

    // Cooldown timer.
    public tk2dTextMesh cooldownText;

    tk2dCamera mCamera;

    /// <summary>
    /// Set by HandleCalibrated and cleared by EnterAr and by session expiry in Update; the session
    /// clock only runs while it is true.
    /// </summary>
    bool mCalibrated = false;
    
    /// <summary>
    /// Seconds counted in the current session; it is reset to 0 both on calibration and on expiry.
    /// </summary>
    float arTime = 0;
    
    protected virtual void Awake()
    {                
        LocateObjects();
    }
    
    /// <summary>
    /// Virtual so a subclass can find its own objects; Awake calls it before any other setup runs.
    /// </summary>
    protected virtual void LocateObjects()
    {
        // GetComponent runs on the result of FindWithTag, so a missing tagged object fails here
        // before the null check can log.
        mCamera = GameObject.FindWithTag( "ARHudCamera" ).GetComponent<tk2dCamera>();
        if ( mCamera == null )
            Debug.LogError( "{0} -> tk2dCamera was not found in the scene, please create one".Fmt( this.GetType().Name ) );
    }

    void SelectReconAbilityOne()
    {
        SelectReconAbility(1);
    }
    void SelectReconAbilityTwo()
    {
        SelectReconAbility(2);
    }
    void SelectReconAbilityThree()
    {
        SelectReconAbility(3);
    }

    /// <summary>
    /// After a choice, only the chosen button stays visible, but all three lose their tk2dUIItem
    /// and collider. This blocks any further choice until ResetReconAbilities turns them back on.
    /// </summary>
    void SelectReconAbility(int abilityNum)
    {
        selectedReconAbility = abilityNum;

        // Disable all other ability buttons.
        if (selectedReconAbility != 1)
        {
            reconAbilityOneButton.gameObject.SetActive(false);
        }
            
        if (selectedReconAbility != 2)
        {
            reconAbilityTwoButton.gameObject.SetActive(false);
        }
            
        if (selectedReconAbility != 3)
        {
            reconAbilityThreeButton.gameObject.SetActive(false);
        }
            

        // The chosen button is disabled as well, so a second click on it cannot fire a second
        // selection.
        reconAbilityOneButton.enabled = false;
        reconAbilityTwoButton.enabled = false;
        reconAbilityThreeButton.enabled = false;
        reconAbilityOneButton.gameObject.GetComponent<Collider>().enabled = false;
        reconAbilityTwoButton.gameObject.GetComponent<Collider>().enabled = false;
        reconAbilityThreeButton.gameObject.GetComponent<Collider>().enabled = false;

        // Show the reticle
        switch (abilityNum)
        {       
        case 1:
            reconTargetReticule.gameObject.SetActive(true);
            reconTargetReticule.selectedReconAbility = selectedReconAbility;
            break;

        case 2:
            reconTargetReticule.gameObject.SetActive(true);
            reconTargetReticule.selectedReconAbility = selectedReconAbility;
            break;

        case 3:
            reconTargetReticule.gameObject.SetActive(true);
            reconTargetReticule.selectedReconAbility = selectedReconAbility;
            break;
        }
    }

    // Cleanup all the active recon abilities.
    void ResetReconAbilities()
    {
        cooldownText.gameObject.SetActive(false);
        reconTargetReticule.gameObject.SetActive(false);
        reconAbilityOneButton.gameObject.SetActive(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_ONE_UNLOCKED));
        reconAbilityTwoButton.gameObject.SetActive(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_TWO_UNLOCKED));
        reconAbilityThreeButton.gameObject.SetActive(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_THREE_UNLOCKED));
        
        if (reconAbilityOneButton.gameObject.activeInHierarchy)
        {         
            reconAbilityOneButton.gameObject.GetComponent<Collider>().enabled = true;
        }
        if (reconAbilityTwoButton.gameObject.activeInHierarchy)
        {          
            reconAbilityTwoButton.gameObject.GetComponent<Collider>().enabled = true;
        }
        if (reconAbilityThreeButton.gameObject.activeInHierarchy)
        {          
            reconAbilityThreeButton.gameObject.GetComponent<Collider>().enabled = true;
        }

        reconAbilityOneButton.enabled = true;
        reconAbilityTwoButton.enabled = true;
        reconAbilityThreeButton.enabled = true;
        reconAbilityOneSprite.color = Color.white;
        reconAbilityTwoSprite.color = Color.white;
        reconAbilityThreeSprite.color = Color.white;

        // Going back to 0 stops UpdateReconArmedButtons from recolouring any button.
        selectedReconAbility = 0;
    }

	public void Start()
	{
        // Each tween runs from its ChangeStartValue colour to clear over one second, so a restart
        // shows a flash that fades away. It is paused at once, and the colour is set to clear so
        // the background stays hidden until the first change.
        mHpBarTween = DG.Tweening.DOTween.To(() => hpBarBackground.color, x => hpBarBackground.color = x, Color.clear, 1)
            .ChangeStartValue(Color.red)
            .SetAutoKill(false)
            .Pause();
		hpBarBackground.color = Color.clear;
		
		mAeBarTween = DG.Tweening.DOTween.To(() => aeBarBackground.color, x => aeBarBackground.color = x, Color.clear, 1)
			.ChangeStartValue(Color.white)
            .SetAutoKill(false)
			.Pause();
		aeBarBackground.color = Color.clear;
		
		mSupplyBarTween = DG.Tweening.DOTween.To(() => supplyBarBackground.color, x => supplyBarBackground.color = x, Color.clear, 1)
			.ChangeStartValue(Color.white)
            .SetAutoKill(false)
			.Pause();
		supplyBarBackground.color = Color.clear;

        // The reminder fades from cyan to clear over 4 seconds instead of 1; ShowReminderText
        // replays it.
        mReminderTextTween = DG.Tweening.DOTween.To(() => reminderText.color, x => reminderText.color = x, Color.clear, 4f)
            .ChangeStartValue(MatchColors.ClandestineCyan)
            .SetAutoKill(false)
            .Pause();
		reminderText.color = Color.clear;
	}

    /// <summary>
    /// Order matters: the abilities are reset and the bars filled before the static is shown at
    /// full alpha. The calibrate handler is registered before mCalibrated is cleared, and OnDisable
    /// removes that handler.
    /// </summary>
    public void EnterAr()
    {
        // Cleanup any lingering abilities.
        ResetReconAbilities();

        // When the AR camera loads, start with the static animation on full.
        SetBarValues();
        screenStatic.gameObject.SetActive(true);
        screenStatic.GetComponent<Renderer>().material.SetFloat("_Alpha", 1);
        MetaioManager.RegisterCalibrateHandler( HandleCalibrated );
        signalText.text = Localization.Get("ArStaticBoostText");

        // Dis/enable the input on the static when the animations start and end.
        SetStaticBoxCollider( true );
                
        arInstructionBg.gameObject.SetActive(true);
        arInstructionBg.SetAlpha( 1 );
        arInstructionAnimation.GetComponent<tk2dBaseSprite>().SetAlpha( 1 );
        arInstructionAnimation.Play("ArInstruction");     

        // This indicates we are NOT ready to reset the static animation. Meaning we are sampling data.
        mCalibrated = false;

        // On Unity Editor - simulate calibration in order to see panel functionality
        if( Application.isEditor )
        {
            // Only in the editor, MetaioManager.Calibrated is called after a delay of 2, which
            // lets the calibrated panel be tried without a device.
            this.CallActionDelayed( MetaioManager.Calibrated, 2 );
        }
    }

    void Update() 
    {       
        // Once a tracking mark is established start the clock. A the arTime running value reaches MAX_AR_TIME we trigger the static
        // effect again and initalize screen wipe back to the 2d map view. Finally we restart the clock to begin the process over again.
        if ( mCalibrated == true )
        {                
            // Time only counts while the match runs and the AR ability tutorial is complete, so
            // the session cannot expire during that tutorial or while the match is stopped.
            if ( Singleton<Match>.Instance.matchRunning && Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.TUTORIAL_USE_AR_ABILITY_COMPLETE ) )  
                arTime += Time.deltaTime;

            if ( arTime >= MAX_AR_TIME )
            {
                arTime = 0f;
                // mCalibrated is cleared at once, so this block runs only one time per session
                // even though the fade takes 2 seconds.
                mCalibrated = false; 

                // Fade out the view to static to let the game logic reset.
                screenStatic.gameObject.SetActive(true);
                screenStatic.GetComponent<Renderer>().material.SetFloat("_Alpha", 0);     
                // Alpha rises from 0 to 1 over 2 seconds, and when it finishes MapButtonClicked
                // sends the game back to WaitForInputState.
                DG.Tweening.DOTween.To( () => 0f, x => screenStatic.GetComponent<Renderer>().material.SetFloat( "_Alpha", x ), 1f, 2 )
                    .OnComplete( MapButtonClicked );          
                signalText.text = Localization.Get("ArStaticLostText");
                DG.Tweening.DOTween.To( () => signalText.color, x => signalText.color = x, MatchColors.ClandestineCyan, 2 )
                    .ChangeStartValue(MatchColors.ClandestineCyanClear);;
            }
        }

        // Arrow keys turn the main camera at 60 degrees per second. Because the rotation is
        // multiplied on the right, up and down pitch around the camera's own X axis, and left and
        // right yaw around its own Y axis.
        float arRotationSpeed = 60f;

        if (Input.GetKey(KeyCode.UpArrow)) 
        {            
            Camera.main.transform.rotation *= Quaternion.Euler(arRotationSpeed * Time.deltaTime, 0, 0);
        }
        
        if (Input.GetKey(KeyCode.DownArrow)) 
        {            
            Camera.main.transform.rotation *= Quaternion.Euler(-arRotationSpeed * Time.deltaTime, 0, 0);
        }
        
        if (Input.GetKey(KeyCode.RightArrow)) 
        {            
            Camera.main.transform.rotation *= Quaternion.Euler(0, arRotationSpeed * Time.deltaTime, 0);
        }
        
        if (Input.GetKey(KeyCode.LeftArrow)) 
        {            
            Camera.main.transform.rotation *= Quaternion.Euler(0, -arRotationSpeed * Time.deltaTime, 0);
        }
        
        UpdateReconArmedButtons();     
    }

    /// <summary>
    /// Runs every frame from Update. The chosen button turns green while the reticle reports itself
    /// armed and white otherwise, but only while the reticle is active.
    /// </summary>
    void UpdateReconArmedButtons()
    {
        // Monitor armed Recon Abilities.
        if (selectedReconAbility != 0 && reconTargetReticule.gameObject.activeInHierarchy)
        {
            Color armedColor = Color.white;
                
            if (reconTargetReticule.reconAbilityArmed)
            {
                armedColor = Color.green;
            }

            switch (selectedReconAbility)
            {
            case 1:
                reconAbilityOneSprite.color = armedColor;
                break;

            case 2:
                reconAbilityTwoSprite.color = armedColor;
                break;

            case 3:
                reconAbilityThreeSprite.color = armedColor;
                break;
            }
        }
        
        // Cooldown text.
        if (reconTargetReticule.cooldownTimeRemaining > 0.1f)
        {
            // The active check avoids calling SetActive on every frame when nothing has changed.
            if (!cooldownText.gameObject.activeInHierarchy)
                cooldownText.gameObject.SetActive(true);
                
            cooldownText.text = Mathf.Ceil(reconTargetReticule.cooldownTimeRemaining).ToString();
        }
        else
        {
            if (cooldownText.gameObject.activeInHierarchy)
                cooldownText.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Each handler added here is removed in OnDisable, so a disabled HUD gets no button or match
    /// events.
    /// </summary>
    void OnEnable()
    {
		pauseButton.OnClick += PauseButtonClicked;
		mapButton.OnClick += MapButtonClicked;

        reconAbilityOneButton.OnClick += SelectReconAbilityOne;
        reconAbilityTwoButton.OnClick += SelectReconAbilityTwo;
        reconAbilityThreeButton.OnClick += SelectReconAbilityThree;
		
		Match.OnMatchStarted += HandleOnMatchStarted;
        Match.OnMatchPaused += HandleOnMatchPaused;
        Match.OnMatchUnpaused += HandleOnMatchUnpaused;
        Match.OnMatchEnded += HandleOnMatchEnded;        
		Match.OnAuricEnergyModified += AuricEnergyModified;
		Match.OnPlayerHpModified += PlayerHpModified;
		Match.OnSupplyModified += SupplyModified;        
    }	
    
    void OnDisable()
    {
        // The instruction animation is stopped only if it is still playing; HideArInstruction
        // normally stops it after calibration.
        if ( arInstructionAnimation.IsPlaying( "ArInstruction" ) )
            arInstructionAnimation.Stop();
            
        MetaioManager.UnregisterCalibrateHandler( HandleCalibrated );
        pauseButton.OnClick -= PauseButtonClicked;
		mapButton.OnClick -= MapButtonClicked;
		Match.OnAuricEnergyModified -= AuricEnergyModified;
		Match.OnPlayerHpModified -= PlayerHpModified;
		Match.OnSupplyModified -= SupplyModified;

        reconAbilityOneButton.OnClick -= SelectReconAbilityOne;
        reconAbilityTwoButton.OnClick -= SelectReconAbilityTwo;
        reconAbilityThreeButton.OnClick -= SelectReconAbilityThree;
		
		Match.OnMatchStarted -= HandleOnMatchStarted;
        Match.OnMatchPaused -= HandleOnMatchPaused;
        Match.OnMatchUnpaused -= HandleOnMatchUnpaused;
        Match.OnMatchEnded -= HandleOnMatchEnded;
    }

    void MapButtonClicked()
    {
        if (Singleton<TutorialManager>.Instance.TutorialRunning())
            Singleton<TutorialManager>.Instance.AbortCurrentTutorial();

        // Leaving AR this way first ends any running tutorial, then changes the tactical state.
        // Session expiry in Update ends on this path too.
        TacticalStateMachine.Instance.Goto( TacticalStateType.WaitForInputState );
    }
    
    void PauseButtonClicked()
    {
        if ( OnPauseButtonClicked != null )
            OnPauseButtonClicked();
            
        // The match is paused before the dialog opens. Quit, restart and resume are bound to
        // QuitMatchYesClicked, QuitMatchRestartClicked and QuitMatchNoClicked, and the dialog text
        // is looked up by the current match's defId.
        Singleton<Match>.Instance.Pause();
        
        DialogDataThreeButtons dialogData = new DialogDataThreeButtons(
            Localization.Get( "MatchObjectives_" + Singleton<Match>.Instance.currentMatchDef.defId ),
            QuitMatchYesClicked,
            QuitMatchRestartClicked,
            QuitMatchNoClicked,
            Localization.Get( "DialogMatchPausedQuit" ),
            Localization.Get( "DialogMatchPausedRestart" ),
            Localization.Get( "DialogMatchPausedResume" ),
            true );           
        dialogData.transitionType = UiTransitionType.None;
        Singleton<ModalDialogManager>.Instance.ShowDialog<DialogThreeButtons>( "AR HUD Pause Button Clicked", dialogData, true, 0.7f );
    }
    
    public void OnApplicationPause(bool pause) 
    {
        // When the app is backgrounded, the game leaves AR for WaitForInputState first and then
        // pauses the match, with the same dialog as the pause button.
        if (pause) 
        {   
            TacticalStateMachine.Instance.Goto( TacticalStateType.WaitForInputState );
            PauseButtonClicked();
        }
    }
    
    void QuitMatchNoClicked()
    {
        // Each dialog result shows the pause button again.
        pauseButton.gameObject.SetActive( true );
        Singleton<Match>.Instance.Unpause();
    }
    
    void QuitMatchRestartClicked()
    {
        pauseButton.gameObject.SetActive( true );
        // A restart runs CleanupMatch before StartMatch on the same Match instance.
        Singleton<Match>.Instance.CleanupMatch();
        Singleton<Match>.Instance.StartMatch();
    }
    
    void QuitMatchYesClicked()
    {
        Session.Log( "Quit match clicked on AR HUD" );
        Singleton<Match>.Instance.QuitGame( null );
        pauseButton.gameObject.SetActive( true );
    }

	/// <summary>
	/// A delta of 0 fills all three bars with no flash. Nothing is filled while PointZeroPulsar is
	/// null, and its hp is cast to int, which truncates any fraction.
	/// </summary>
	void SetBarValues()
	{
		if( MatchManager.Instance.PointZeroPulsar != null )
		{
			AuricEnergyModified( 0, Match.Instance.curAuricEnergy, Match.Instance.maxAuricEnergy );
			PlayerHpModified( 0, (int) MatchManager.Instance.PointZeroPulsar.curHp, (int) MatchManager.Instance.PointZeroPulsar.maxHp );
			SupplyModified( 0, Match.Instance.curSupply, Match.Instance.maxSupply );        
		}
	}

	void AuricEnergyModified( int delta, int curAuricEnergy, int maxAuricEnergy )
	{
		// The flash needs a gain of more than 1 on a bar that is not full. With delta 5, current
		// 40 and max 100, the bar flashes, Value becomes 0.4 and the caption reads "40/100".
		if ( delta > 1 && curAuricEnergy < maxAuricEnergy )
		{
            mAeBarTween.Restart(true);
		}	
		
		// The division is done in float, so a max of 0 gives a non-finite value instead of an
		// exception.
		aeBar.Value = (float)curAuricEnergy / (float) maxAuricEnergy;
		aeCaption.text = "{0}/{1}".Fmt( curAuricEnergy, maxAuricEnergy );

    }

	void PlayerHpModified( int delta, int curHp, int maxHp )
	{
		// Only a loss of hp flashes the bar red; healing and the initial fill do not.
		if ( delta < 0 )
		{
            mHpBarTween.Restart(true);
		}

		hpBar.Value = (float)curHp / (float) maxHp;
		hpCaption.text = "{0}/{1}".Fmt( curHp, maxHp );
	}

	void SupplyModified( int delta, int curSupply, int maxSupply )
	{
		// Any change to supply, up or down, flashes the bar.
		if ( delta != 0 )
		{
            mSupplyBarTween.Restart(true);
		}

		supplyBar.Value = (float)curSupply / (float) maxSupply;
		supplyCaption.text = "{0}/{1}".Fmt( curSupply, maxSupply );
	}

    void ShowReminderText(string text)
    {
        reminderText.text = text;
        // Restart replays the 4-second fade from cyan even if a fade is already running, so the
        // newest text is always shown in full.
        mReminderTextTween.Restart( true );
    }

    /// <summary>
    /// Match OnMatchStarted Handler
    /// </summary>
    void HandleOnMatchStarted()
    {
        
    }
    
    /// <summary>
    /// Match OnMatchPaused Handler
    /// </summary>
    void HandleOnMatchPaused()
    {
       
    }
    
    /// <summary>
    /// Match OnMatchUnpaused Handler
    /// </summary>
    void HandleOnMatchUnpaused()
    {
       
    }
    
    /// <summary>
    /// Match OnMatchEnded Handler
    /// </summary>
    /// <param name='playerWon'>
    /// If set to <c>true</c> won.
    /// </param>
    void HandleOnMatchEnded( bool playerWon )
    {

    }

    void HandleCalibrated()
    {
        // The pulsar's invincible flag is cleared here, when calibration arrives, so it must have
        // been set to true somewhere before calibration.
        Singleton<MatchManager>.Instance.PointZeroPulsar.invincible = false;

        arTime = 0;
        mCalibrated = true;
        
        // Fade out AR instructions
        tk2dBaseSprite arAnimationSprite = arInstructionAnimation.GetComponent<tk2dBaseSprite>();
        // The instruction sprite and its background fade to transparent white over 2 seconds, and
        // the background's fade then hides both through HideArInstruction.
        DG.Tweening.DOTween.To( () => arAnimationSprite.color, x => arAnimationSprite.color = x, new Color(1f, 1f, 1f, 0), 2);
        DG.Tweening.DOTween.To( () => arInstructionBg.color, x => arInstructionBg.color = x, new Color(1f, 1f, 1f, 0), 2)
            .OnComplete( HideArInstruction );        
        // Input stops being caught by the static as soon as calibration happens, without waiting
        // for the fade.
        SetStaticBoxCollider( false );
        
        // Fade out static
        DG.Tweening.DOTween.To( () => 1f, x => screenStatic.GetComponent<Renderer>().material.SetFloat( "_Alpha", x ), 0f, 2 )
            .OnComplete( StaticFadeOutComplete );          
        signalText.text = Localization.Get("ArStaticBoostText");
        DG.Tweening.DOTween.To( () => signalText.color, x => signalText.color = x, MatchColors.ClandestineCyanClear, 2 )
            .ChangeStartValue(MatchColors.ClandestineCyan);
    }

    /// <summary>
    /// The AR ability tutorial starts only when it is unfinished and ability one is unlocked. Until
    /// it is done, Update does not advance the session clock.
    /// </summary>
    void StaticFadeOutComplete()
    {
        screenStatic.gameObject.SetActive(false);

        // Pop up ability tutorials if there is one - can only have 1 at a time.
        if ( !Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.TUTORIAL_USE_AR_ABILITY_COMPLETE ) && Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.RECON_ABILITY_ONE_UNLOCKED ) )
        {
            Singleton<TutorialManager>.Instance.StartTutorial( TutorialConstants.TUTORIAL_USE_AR_ABILITY );
        }
    }

    void HideArInstruction()
    {
        arInstructionAnimation.Stop();
        arInstructionBg.gameObject.SetActive( false );
    }    

    /// <summary>
    /// With no argument this turns the collider off. It uses the first BoxCollider found under the
    /// static object.
    /// </summary>
    void SetStaticBoxCollider( bool enabled = false )
    {
        screenStatic.GetComponentInChildren<BoxCollider>().enabled = enabled;
    }
    
    void InitTweeners()
    {
		
    }
    
    /// <summary>
    /// Needed because the four tweens have auto-kill turned off and would otherwise outlive this
    /// HUD.
    /// </summary>
    protected virtual void OnDestroy()
    {
        mHpBarTween.Kill();
        mAeBarTween.Kill();
        mSupplyBarTween.Kill();
        mReminderTextTween.Kill();
    }

}
