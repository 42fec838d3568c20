/*
 * Shows the end-of-match summary. SetData fills the labels from a PopupDataGameOver and calls
 * AnimateValues, which builds one DOTween sequence. That sequence reveals each line in turn and
 * counts each nanos figure up from 0 while a looping particle sits beside it, then flashes when
 * the count ends. The sequence lives in seq: OnDisable pauses it, OnEnable resumes it, and
 * SequenceComplete clears it and shows the navigation buttons. FinishSequence jumps to the end
 * state and runs before every button action and on destroy, so no half-played count is left
 * running.
 */
using UnityEngine;
using DG.Tweening;

public class PopupGameOver : PopupBase
{
	public const float TWEEN_TIME = 0.8f;
	public const float TWEEN_INTERVAL = 0.3f;
	public const float TWEEN_START_DELAY = 1.3f;

	public GameObject navigationButtonsParent;

	public tk2dUIItem buttonOperations;
	public tk2dUIItem buttonRestart;
	public tk2dUIItem	buttonEditLoadout;
	
	public tk2dTextMesh titleLabel;
	public tk2dTextMesh navitaKilledLabel;
	public tk2dTextMesh completionTimeLabel;
	public tk2dTextMesh buttonOperationsText;

	public tk2dTextMesh arAbilitiesNanosLabel;
	public tk2dTextMesh arAbilitiesNanosValue;
	public tk2dTextMesh navitaKillsNanosLabel;	
	public tk2dTextMesh navitaKillsNanosValue;
	public tk2dTextMesh completionNanosLabel;
	public tk2dTextMesh completionNanosValue;
	public tk2dTextMesh difficultyBonusNanosLabel;
	public tk2dTextMesh difficultyBonusNanosValue;
	public tk2dTextMesh totalMatchNanosLabel;
	public tk2dTextMesh totalMatchNanosValue;
	public tk2dTextMesh currentNanosLabel;
	public tk2dTextMesh currentNanosValue;
	public tk2dTextMesh tipLabel;
	public ParticleSystem editLoadoutParticleSystem;
	public PopupDataGameOver 	dataGameOver;
	public ParticleSystem loopParticle;
	public ParticleSystem flashParticle;

	/// <summary>
	/// Horizontal shift added to the loop and flash particles when they are placed next to a value
	/// label.
	/// </summary>
	public float xParticleOffset;
	/// <summary>
	/// The running summary animation. It is null before AnimateValues and again after
	/// SequenceComplete, which is how OnEnable tells a paused sequence from a finished one.
	/// </summary>
	private Sequence seq;



	
	void OnEnable( )
    {
        buttonOperations.OnClick 	+= ButtonOperationsClicked;
		buttonRestart.OnClick 		+= ButtonRestartClicked;
		buttonEditLoadout.OnClick 	+= ButtonEditLoadoutClicked;

		// This can run before SetData has set dataGameOver; RefreshNanos checks for that.
		RefreshNanos();
		if (seq != null )
		{
			seq.Play();
		} 
		else
		{
			UpdateEditLoadoutButton();
		}
    }
	
	void OnDisable( )
    {
        buttonOperations.OnClick 	-= ButtonOperationsClicked;
		buttonRestart.OnClick 		-= ButtonRestartClicked;
		buttonEditLoadout.OnClick 	-= ButtonEditLoadoutClicked;

		// Cancels pending delayed actions, such as the 8 second notification hide started in
		// ButtonRestartClicked.
		this.StopDelayedActions();

		if (seq != null)
		{
			seq.Pause();	
		}

		
	}
	
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);
		
		// dialogData must be a PopupDataGameOver; with any other type the cast gives null and the
		// next line throws.
		PopupDataGameOver popupData = dialogData as PopupDataGameOver;

		// Stores the player's current balance so the last counter counts up to it.
		popupData.curNanos = Singleton<PlayerDataManager>.Instance.curNanos;

		titleLabel.text = (popupData.playerWon==true) ? Localization.Get("PopupGameOverYouWon") : Localization.Get("PopupGameOverYouLost");
		buttonOperationsText.text = (popupData.playerWon==true) ? Localization.Get("PopupGameOverYouWonOperations") : Localization.Get("PopupGameOverYouLostOperations");	
		completionTimeLabel.text 	= popupData.completionTimeText;
		navitaKilledLabel.text 		= popupData.navitaKilledText;


		arAbilitiesNanosLabel.text 			= Localization.Get("PopupGameOverArAffectedNanosEarned");
		navitaKillsNanosLabel.text 			= Localization.Get("PopupGameOverNavitaNanosEarned");
		completionNanosLabel.text 			= Localization.Get("PopupGameOverCompletionNanosEarned");
		// The multiplier shown here comes from Match.GetDifficultyMultipler, while whether the
		// line appears at all depends on dataGameOver.difficultyMultiplier.
		difficultyBonusNanosLabel.text 		= "        " + Localization.Get("PopupGameOverDifficultyBonus").Replace("[multiplier]", Match.GetDifficultyMultipler().ToString());
		totalMatchNanosLabel.text 			= Localization.Get("PopupGameOverMatchNanosEarned");
		currentNanosLabel.text 				= Localization.Get("PopupGameOverCurrentNanos");

		// Values start at "0", and each is rewritten by its tween's OnUpdate when the sequence
		// reaches it.
		arAbilitiesNanosValue.text 	= "0";
		navitaKillsNanosValue.text 	= "0";
		completionNanosValue.text 	= "0";
		difficultyBonusNanosValue.text 	= "0";
		totalMatchNanosValue.text 	= "0";
		currentNanosValue.text 		= "0";

		

		Singleton<TutorialManager>.Instance.AbortCurrentTutorial();

		// Must be set before AnimateValues, which reads every amount from dataGameOver.
		dataGameOver = popupData;
		tipLabel.text = Singleton<PlayerDataManager>.Instance.nextTip;


		// Navigation buttons stay hidden until SequenceComplete shows them.
		navigationButtonsParent.gameObject.SetActive(false);
		AnimateValues();
	}





	void NextTip()
	{
		tipLabel.text = Singleton<PlayerDataManager>.Instance.nextTip;
		SoundEffect.Play("ui_button_click");
	}

	void RefreshNanos()
	{
		if (dataGameOver != null)
		{
			dataGameOver.curNanos = Singleton<PlayerDataManager>.Instance.curNanos;
			
			if (currentNanosValue != null)
			{
				currentNanosValue.text = dataGameOver.curNanos.ToString();
			}
		}
	}



	void Update()
	{
		// Pressing A builds and plays a fresh summary sequence.
		if (Input.GetKeyDown( KeyCode.A ))
		{
			AnimateValues();
		}
	}


	
	void PlayNumberCountingSound()
	{
		SoundEffect.Play("mission_summary_numbers_counting");
	}



	/// <summary>
	/// Builds the timeline. Callbacks take no time, so only intervals and tweens add duration. A
	/// won match with the recon ability unlocked and a multiplier of 1.5 runs 3 x 0.8 s of intro,
	/// six 0.8 s counters and five 0.3 s gaps, 8.7 s in all. A lost match with neither runs 0.8 +
	/// 0.8 + 0.8 + 0.3 + 0.8 + 0.3 + 0.8 = 4.6 s.
	/// </summary>
	void AnimateValues()
	{
		// Initialise labels
		completionTimeLabel.gameObject.SetActive(false);
		navitaKilledLabel.gameObject.SetActive(false);
		navitaKillsNanosLabel.gameObject.SetActive(false);
		completionNanosLabel.gameObject.SetActive(false);
		difficultyBonusNanosLabel.gameObject.SetActive(false);
		totalMatchNanosLabel.gameObject.SetActive(false);	
		arAbilitiesNanosLabel.gameObject.SetActive(false);
		currentNanosLabel.gameObject.SetActive(false);

		// Stop particles
		editLoadoutParticleSystem.Stop();

		// This is a little helper for running multiple tweens at once
		seq = DOTween.Sequence();

		seq.AppendInterval(TWEEN_TIME);

		seq.AppendCallback(ShowNavitaKilledLabel);
		seq.AppendInterval(TWEEN_TIME);

		if (dataGameOver.playerWon)
		{
			seq.AppendCallback(ShowCompletionTimeLabel);
			seq.AppendInterval(TWEEN_TIME);
		}

		int nanosToAdd = 0;

		// AR Affected		
		if (Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.RECON_ABILITY_ONE_UNLOCKED ))
		{
			// The end value is read before the tween is built because the tween writes into this
			// same field. ChangeStartValue(0) then runs it from 0 back up to that value: 40 counts
			// 0, 1 … 40 over 0.8 s, leaving the field as it was.
			nanosToAdd = dataGameOver.arAffectedNanos;			
			seq.AppendCallback(PlayNumberCountingSound);
			seq.AppendCallback(ShowArAffectedLabel);
			seq.Append( DOTween.To(()=> dataGameOver.arAffectedNanos, x=> dataGameOver.arAffectedNanos = x, nanosToAdd, TWEEN_TIME).SetAutoKill( true ).ChangeStartValue(0)
				.OnUpdate(SetArAffectedNanos).SetEase( Ease.Linear ) );
			// Each counter ends with the loop particle stopped and a flash at its spot.
			seq.AppendCallback(StopLoopParticle);
			seq.AppendInterval(TWEEN_INTERVAL);
		}

		// Show navita killed label
		nanosToAdd = dataGameOver.navitaKillNanos;
		seq.AppendCallback(PlayNumberCountingSound);
		seq.AppendCallback(ShowNavitaKilledNanosLabel);

		seq.Append( DOTween.To(()=> dataGameOver.navitaKillNanos, x=> dataGameOver.navitaKillNanos = x, nanosToAdd, TWEEN_TIME).SetAutoKill( true ).ChangeStartValue(0)
			.OnUpdate(SetNavitaKillNanos).SetEase( Ease.Linear ) );
		seq.AppendCallback(StopLoopParticle);
		seq.AppendInterval(TWEEN_INTERVAL);
		


		// Match completion
		if (dataGameOver.playerWon)
		{
			nanosToAdd = dataGameOver.matchCompletionNanos;
			seq.AppendCallback(PlayNumberCountingSound);
			seq.AppendCallback(ShowMatchCompletionLabel);

			seq.Append( DOTween.To(()=> dataGameOver.matchCompletionNanos, x=> dataGameOver.matchCompletionNanos = x, nanosToAdd, TWEEN_TIME).SetAutoKill( true ).ChangeStartValue(0)
				.OnUpdate(SetCompletionNanos).SetEase( Ease.Linear ) );

			seq.AppendCallback(StopLoopParticle);
			seq.AppendInterval(TWEEN_INTERVAL);
		}

		// Difficulty bonus
		if (dataGameOver.difficultyMultiplier > 1.1f)
		{
			nanosToAdd = dataGameOver.difficultyBonusNanos;
			seq.AppendCallback(PlayNumberCountingSound);
			seq.AppendCallback(ShowDifficultyBonusLabel);

			seq.Append( DOTween.To(()=> dataGameOver.difficultyBonusNanos, x=> dataGameOver.difficultyBonusNanos = x, nanosToAdd, TWEEN_TIME).SetAutoKill( true ).ChangeStartValue(0)
				.OnUpdate(SetDifficultyBonusNanos).SetEase( Ease.Linear ) );

			seq.AppendCallback(StopLoopParticle);
			seq.AppendInterval(TWEEN_INTERVAL);
		}


		// Show total nanos
		nanosToAdd = dataGameOver.totalMatchNanos;
		seq.AppendCallback(PlayNumberCountingSound);
		seq.AppendCallback(ShowTotalMatchLabel);

		seq.Append( DOTween.To(()=> dataGameOver.totalMatchNanos, x=> dataGameOver.totalMatchNanos = x, nanosToAdd, TWEEN_TIME).SetAutoKill( true ).ChangeStartValue(0)
			.OnUpdate(SetTotalNanos).SetEase( Ease.Linear ) );

		seq.AppendCallback(StopLoopParticle);
		seq.AppendInterval(TWEEN_INTERVAL);


		// Show current nanos
		nanosToAdd = dataGameOver.curNanos;
		seq.AppendCallback(ShowCurrentNanosLabel);
		seq.AppendCallback(PlayNumberCountingSound);

		// curNanos was set from PlayerDataManager in SetData, so this counts the whole balance
		// from 0, not just this match's earnings.
		seq.Append( DOTween.To(()=> dataGameOver.curNanos, x=> dataGameOver.curNanos = x, nanosToAdd, TWEEN_TIME).SetAutoKill( true ).ChangeStartValue(0)
			.OnUpdate(SetCurNanos).SetEase( Ease.Linear ) );

		seq.AppendCallback(StopLoopParticle);
		// Reached only when the sequence plays through; FinishSequence calls it directly.
		seq.AppendCallback(UpdateEditLoadoutButton);

		seq.OnComplete(SequenceComplete);

		seq.SetAutoKill( true );

		seq.Play();
	}

	/// <summary>
	/// Skips to the end state. It completes the sequence, then calls every Show method so all lines
	/// are visible even if their callbacks were not reached. ShowArAffectedLabel and
	/// ShowDifficultyBonusLabel repeat their own conditions, while ShowCompletionTimeLabel and
	/// ShowMatchCompletionLabel have no win check.
	/// </summary>
	void FinishSequence()
	{
		if (seq != null)
		{
			seq.Complete();	
			
			ShowDifficultyBonusLabel();
			ShowMatchCompletionLabel();
			ShowNavitaKilledLabel();
			ShowArAffectedLabel();
			ShowNavitaKilledNanosLabel();
			ShowCurrentNanosLabel();
			ShowCompletionTimeLabel();
			ShowTotalMatchLabel();
			// The particles are stopped here because the Show calls above start the loop particle
			// again through MoveParticlesToTransform.
			loopParticle.Stop();
			flashParticle.Stop();
			UpdateEditLoadoutButton();
		}
	}

	void SequenceComplete()
	{
		// Clearing seq makes a later OnEnable refresh the loadout button instead of replaying, and
		// turns FinishSequence into a no-op.
		seq = null;	
		navigationButtonsParent.gameObject.SetActive(true);

		// Reads the popup's data through the inherited popupData rather than dataGameOver.
		PopupDataGameOver data = popupData as PopupDataGameOver;

		// The rate dialog is offered after a win on the match whose matchDef.defId is 4, while
		// APP_RATE_DIALOG_SHOWN is not set.
		if (data.playerWon == true && data.matchDef.defId == 4 && !Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.APP_RATE_DIALOG_SHOWN ))
		{		
			Singleton<ModalDialogManager>.Instance.ShowDialog<DialogRateGame>("Rate Game Dialog", new DialogDataRateGame(), true, 0.9f);			
		}
	}





	void SetArAffectedNanos()
	{
		arAbilitiesNanosValue.text = dataGameOver.arAffectedNanos.ToString();
	}

	void SetNavitaKillNanos()
	{
		navitaKillsNanosValue.text = dataGameOver.navitaKillNanos.ToString();
	}

	void SetTotalNanos()
	{
		totalMatchNanosValue.text = dataGameOver.totalMatchNanos.ToString();
	}

	void SetDifficultyBonusNanos()
	{
		difficultyBonusNanosValue.text = dataGameOver.difficultyBonusNanos.ToString();
	}

	void SetCompletionNanos()
	{
		completionNanosValue.text = dataGameOver.matchCompletionNanos.ToString();
	}

	void SetCurNanos()
	{
		currentNanosValue.text = dataGameOver.curNanos.ToString();
	}



	/// <summary>
	/// Puts the loop particle at the target plus xParticleOffset on x and starts it.
	/// </summary>
	void MoveParticlesToTransform( Transform t)
	{
		loopParticle.transform.position = t.position;
		loopParticle.transform.SetPositionX( loopParticle.transform.position.x + xParticleOffset );
		loopParticle.Play();
	}


	void StopLoopParticle()
	{
		loopParticle.Stop();
		// The flash takes the loop particle's already offset position, and PlayFlash adds
		// xParticleOffset again. With a label at x = 10 and an offset of 0.5, the loop sits at
		// 10.5 and the flash at 11.
		PlayFlash(loopParticle.transform.position);
	}


	void PlayFlash( Vector3 position)
	{
		flashParticle.transform.position = position;
		flashParticle.transform.SetPositionX( flashParticle.transform.position.x + xParticleOffset );
		flashParticle.Play();
	}

	
	void ShowNavitaKilledLabel()
	{
		navitaKilledLabel.gameObject.SetActive(true);		
	}

	void ShowCompletionTimeLabel()
	{
		completionTimeLabel.gameObject.SetActive(true);		
	}

	void ShowNavitaKilledNanosLabel()
	{
		navitaKillsNanosLabel.gameObject.SetActive(true);
		MoveParticlesToTransform(navitaKillsNanosValue.transform);
	}

	void ShowMatchCompletionLabel()
	{
		completionNanosLabel.gameObject.SetActive(true);
		MoveParticlesToTransform(completionNanosValue.transform);
	}


	void ShowArAffectedLabel()
	{
		// Repeats the unlock check so FinishSequence does not show this line for players without
		// the recon ability.
		if (Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.RECON_ABILITY_ONE_UNLOCKED ))
		{
			arAbilitiesNanosLabel.gameObject.SetActive(true);
			MoveParticlesToTransform(arAbilitiesNanosValue.transform);
		}
	}

	void ShowDifficultyBonusLabel()
	{
		if (dataGameOver.difficultyMultiplier > 1.1f)
		{
			difficultyBonusNanosLabel.gameObject.SetActive(true);
			MoveParticlesToTransform(difficultyBonusNanosValue.transform);
		} 
	}

	void ShowTotalMatchLabel()
	{
		totalMatchNanosLabel.gameObject.SetActive(true);	
		MoveParticlesToTransform(totalMatchNanosValue.transform);
	}

	void ShowCurrentNanosLabel()
	{
		currentNanosLabel.gameObject.SetActive(true);
		MoveParticlesToTransform(currentNanosValue.transform);
	}

	void UpdateEditLoadoutButton()
	{
		UpdateEditLoadoutButton(false);
	}

	/// <summary>
	/// Plays the edit-loadout particles when a new array is unlocked or highlight is true. They
	/// also play when the upgrade tutorial is not complete, the highest unlocked match id is above
	/// 1 and the balance is above 125. With the tutorial not done and match id 2, 130 nanos plays
	/// and 125 nanos stops.
	/// </summary>
	void UpdateEditLoadoutButton( bool highlight )
	{
		bool hasNewNanos = !Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE ) &&
								Singleton<PlayerDataManager>.Instance.highestUnlockedMatchData.matchDefId > 1 && 
								Singleton<PlayerDataManager>.Instance.curNanos > 125;
		if ( Singleton<PlayerDataManager>.Instance.FlagIsSet( FlagType.NEW_ARRAY_UNLOCKED ) || hasNewNanos == true || highlight)
		{
			editLoadoutParticleSystem.Play();		
		} 
		else
		{
			editLoadoutParticleSystem.Stop();
		}
	}


			
	/// <summary>
	/// Ends the animation at once, showing the final state.
	/// </summary>
	void PopupClicked()
	{
		FinishSequence();
	}
	
	void ButtonOperationsClicked()
	{
		// Each button finishes the sequence first so labels and particles are in their end state
		// before the popup changes.
		FinishSequence();

		SoundEffect.Play("ui_button_click");
		Singleton<Match>.Instance.QuitGame(null);
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	void ButtonRestartClicked()
	{
		FinishSequence();

		SoundEffect.Play("ui_button_click");

		// With no equipped arrays the match is not restarted; the edit loadout button is
		// highlighted instead.
		if (Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefs().Count > 0)
		{		
			Singleton<Match>.Instance.CleanupMatch();
			Singleton<Match>.Instance.StartMatch();
			Singleton<PopupManager>.Instance.DismissPopup();
		}
		else
		{
			// no array is selected so prompt user
			UpdateEditLoadoutButton(true);

			// The narrative line is shown only when no other notification is queued. It is hidden
			// after 8 s unless OnDisable cancels the delayed call first.
			if (Singleton<NotificationManager>.Instance.queueEmpty)
			{
				NarrativeManager.ShowLine("DialogMatchSelectedEquipArray");
				this.CallActionDelayed(Singleton<NotificationManager>.Instance.HideCurrentNotification, 8f );
			}
		}
	}
	

	void ButtonEditLoadoutClicked()
	{
		FinishSequence();
		SoundEffect.Play("ui_button_click");
		// Opens the loadout popup on the stack over this one.
		PopupDataArrayLoadOut popupDataArrayLoadOut = new PopupDataArrayLoadOut(null);
		Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupArrayLoadOut>(popupDataArrayLoadOut, true, 0.9f );
	}
		

	protected override void OnDestroy()
	{
		// Completing before base.OnDestroy keeps the sequence from running on after the popup is
		// gone.
		FinishSequence();
		base.OnDestroy();
	}
}
