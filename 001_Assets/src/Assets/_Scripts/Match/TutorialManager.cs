/*
 * Runs one in-match tutorial at a time. StartTutorial checks the match and notification state,
 * records the tutorial id in current, and calls Setup, which shows the intro message and a pointer
 * and attaches a handler that waits for the player's action. When the matching static Trigger
 * method or EventManager event fires, HideMessage calls OnComplete, which shows a closing message,
 * and then TearDown, which detaches the handler, sets the persistent completion flag and schedules
 * AbortCurrentTutorial. current is reset only by AbortCurrentTutorial, so TutorialRunning stays
 * true through that delay and keeps new tutorials out. SelectTutorial picks the tutorial the
 * player still needs, based on those flags.
 */
using UnityEngine;

public class TutorialManager : Singleton<TutorialManager>
{
    public const float REPAIR_TRIGGER_PERCENT = .5f;
    /// <summary>
    /// Radius around the player marker passed to IsVisibleNavitaCloseToPosition in SelectTutorial
    /// before the enter-AR tutorial can be chosen.
    /// </summary>
    private const float ENTER_AR_TUTORIAL_DISTANCE = 100;

    /// <summary>
    /// Completion hooks for the tutorials. Setup attaches HideMessage to the one that matches
    /// current, and TearDown or AbortCurrentTutorial detaches it again.
    /// </summary>
    public static System.Action OnTutorialArrayBuilt;
    public static System.Action OnTutorialEdcSalvaged;
    public static System.Action OnTutorialPortalFocused;
    public static System.Action OnTutorialChainFixed;
    public static System.Action OnTutorialEnterAr;
    public static System.Action OnTutorialUseArAbility;
    public static System.Action OnTutorialPulsarButtonPressed;

    /// <summary>
    /// Button object that the pulsar-button tutorial activates before pointing at it.
    /// </summary>
    public CreatePulsarButton createPulsarButton;

    /// <summary>
    /// Id of the running tutorial, or TutorialConstants.TUTORIAL_NONE when idle. It stays set from
    /// StartTutorial until the delayed AbortCurrentTutorial clears it.
    /// </summary>
    private int current = TutorialConstants.TUTORIAL_NONE;
    /// <summary>
    /// The single pointer this manager tracks. ShowTutorialPointer replaces or retargets it, and
    /// RemoveTutorialPointer destroys it.
    /// </summary>
    private TutorialPointer tutorialPointer;

    /// <summary>
    /// Each Trigger method invokes its hook only when a handler is attached, so callers can fire it
    /// whether or not a tutorial is waiting.
    /// </summary>
    public static void TriggerTutorialArrayBuilt()
    {
        if (OnTutorialArrayBuilt != null)
        {
            OnTutorialArrayBuilt.Invoke();
        }
    }

    public static void TriggerTutorialEdcSalvaged()
    {
        if (OnTutorialEdcSalvaged != null)
        {
            OnTutorialEdcSalvaged.Invoke();
        }
    }

    public static void TriggerOnTutorialPortalFocused()
    {
        if (OnTutorialPortalFocused != null)
        {
            OnTutorialPortalFocused.Invoke();
        }
    }

    public static void TriggerOnTutorialChainFixed()
    {
        if (OnTutorialChainFixed != null)
        {
            OnTutorialChainFixed.Invoke();
        }
    }

    public static void TriggerOnTutorialEnterAr()
    {
        if (OnTutorialEnterAr != null)
        {
            OnTutorialEnterAr.Invoke();
        }
    }

    public static void TriggerOnTutorialUseArAbility()
    {
        if (OnTutorialUseArAbility != null)
        {
            OnTutorialUseArAbility.Invoke();

        }
    }

    public static void TriggerOnTutorialPulsarButtonPressed()
    {
        if (OnTutorialPulsarButtonPressed != null)
        {
            OnTutorialPulsarButtonPressed.Invoke();
        }
    }

    public bool TutorialRunning()
    {
        // A queued notification counts as running even when current is TUTORIAL_NONE, so queued
        // messages also hold back new tutorials.
        return current != TutorialConstants.TUTORIAL_NONE || !Singleton<NotificationManager>.Instance.queueEmpty;
    }

    public int CurrentlyRunningTutorialId()
    {
        return current;
    }

    public bool NoZoomTutorialRunning()
    {
        
        // True only for the salvage, repair and fix-chain tutorials, and only while
        // TutorialRunning holds. Setup uses this to raise the camera first.
        if (TutorialRunning())
        {
            if (current == TutorialConstants.TUTORIAL_SALVAGE_PULSAR ||
               current == TutorialConstants.TUTORIAL_REPAIR_PULSAR ||
               current == TutorialConstants.TUTORIAL_FIX_BROKEN_CHAIN)
            {
                return true;
            }
        }
        return false;
    }

    public void StartTutorial(int tutorialIndex)
    {
        // The request is dropped, with no retry, if a tutorial or notification is already up, the
        // match isn't running, or MatchNearEnd is true.
        if (TutorialRunning() == false && Singleton<Match>.Instance.matchRunning && MatchNearEnd() == false && !Singleton<NotificationManager>.Instance.HasActiveNotifications())
        {
            // While in the AR state, only the use-AR-ability tutorial may start; every other id is
            // ignored there.
            if (TacticalStateMachine.Instance.currentStateType != TacticalStateType.ARState || tutorialIndex == TutorialConstants.TUTORIAL_USE_AR_ABILITY)
                {
                current = tutorialIndex;
                OnStart();
            }
        }
    }

    private void OnStart()
    {
        Setup();
    }

    public void StartPulsarTutorial()
    {
        if (TutorialRunning() == true || Singleton<NotificationManager>.Instance.HasActiveNotifications() == true)
        {
            //If a tutorial is running or a notification is active, retry shortly.
            this.CallActionDelayed(() => StartPulsarTutorial(), 0.1f);
            return;
        }

        // Once the manager is free, StartTutorial still applies its match checks. If it rejects
        // the request, this method does not poll again.
        StartTutorial(TutorialConstants.TUTORIAL_BUILD_PULASR);
    }

    /// <summary>
    /// True when the point-zero pulsar or any portal is at or below 30% health. For example, one
    /// portal at 0.25 returns true even if everything else is at full health.
    /// </summary>
    public bool MatchNearEnd()
    {
        bool returnValue = false;

        if (Singleton<MatchManager>.Instance.PointZeroPulsar.PercentHealth() <= 0.3f)
        {
            returnValue = true;
        }
        foreach (NavitaPortal currentPortal in Singleton<MatchManager>.Instance.Portals)
        {
            if (currentPortal.PercentHealth() <= 0.3f)
            {
				returnValue = true;
			}
		}
		return returnValue;
	}

    private void Setup()
    {
        if (NoZoomTutorialRunning())
        {
            // Tweens the camera to MaxMatchCameraHeight over 0.3 before the tutorial content is
            // set up.
            Singleton<DragMap>.Instance.TweenCameraToHeight(Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight, 0.3f);
        }

        // Cases gated on a player stat go straight to TearDown when the player has already done
        // the action once. That still sets the tutorial's completion flag and schedules the abort.
        switch (current)
        {
            case TutorialConstants.TUTORIAL_BUILD_ARRAY:
                if (Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.EDC_ARRAYS_BUILT) < 1)
                {
                    NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                    // The second call either replaces this pointer, when its target is found, or
                    // retargets it as a delayed pointer. Either way only one pointer remains.
                    ShowTutorialPointer("grid 2");
                    ShowTutorialPointer("EdcArrayButton(Clone)");
                    // This is an assignment, not +=, so any other handler on this hook is dropped
                    // while the tutorial runs. TearDown sets the hook back to null.
                    OnTutorialArrayBuilt = this.HideMessage;
                }
                else
                {
                    TearDown();
                }
                break;

            case TutorialConstants.TUTORIAL_POINT_ZERO_DAMAGE:
                // No user action needed, just show message and complete tutorial
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Timed);
                // Completes at once. With no OnComplete case it goes straight to TearDown, which
                // sets its flag and keeps current set for the default 12 delay.
                OnComplete();
                break;

            case TutorialConstants.TUTORIAL_PULSAR_BUTTON:
                if(Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.PULSARS_BUILT) < 1)
                {
                    NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                    createPulsarButton.gameObject.SetActive(true);
                    ShowTutorialPointer("CreatePulsarButton");
                    OnTutorialPulsarButtonPressed += this.HideMessage;
                }
				else
				{
					TearDown();
				}
                break;

            case TutorialConstants.TUTORIAL_BUILD_PULASR:
                if(Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.PULSARS_BUILT) < 1)
                {
                    NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                    // Completes on EventManager.OnPulsarPlaced rather than on a TutorialManager
                    // trigger.
                    EventManager.OnPulsarPlaced += this.HideMessage;
                }
                else
                {
                    TearDown();
                }
                break;

            case TutorialConstants.TUTORIAL_REPAIR_PULSAR:
                if(Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.PULSARS_REPAIRED) < 1)
                {
                    NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                    EventManager.OnPulsarRepaired += this.HideMessage;
                    ShowTutorialPointer("RepairPulsarButton", -30f, true);
                    // Adds 30 auric energy every time this tutorial starts for a player with no
                    // recorded pulsar repairs.
                    Singleton<Match>.Instance.ModifyAuricEnergy(30);
                }
                else
                {
                    TearDown();
                }
                break;

            case TutorialConstants.TUTORIAL_SALVAGE_PULSAR:
                // No stat check here: this case and the three after it, apart from use-AR-ability,
                // always show their prompt once started.
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                ShowTutorialPointer("SalvagePulsarButton", -30f, true);
                OnTutorialEdcSalvaged += this.HideMessage;
                break;

            case TutorialConstants.TUTORIAL_FOCUS_PORTAL:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                // Moves the camera to the first portal over 0.3, which requires Portals to hold at
                // least one entry.
                Singleton<MatchManager>.Instance.Portals[0].transform.MoveCameraToTransform(0.3f);

                ShowTutorialPointer("NavitaPortal(Clone)");

                OnTutorialPortalFocused += this.HideMessage;
                break;

            case TutorialConstants.TUTORIAL_FIX_BROKEN_CHAIN:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                ShowTutorialPointer("RepairPulsarButton", -20f);
                OnTutorialChainFixed += this.HideMessage;
                break;

            case TutorialConstants.TUTORIAL_ENTER_AR:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                ShowTutorialPointer("ButtonGoToAR", -70f);
                OnTutorialEnterAr += this.HideMessage;
                break;

            case TutorialConstants.TUTORIAL_USE_AR_ABILITY:
                if (Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.RECON_ABILITIES_USED) < 1)
                {
                    NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.Intro, NarrativeDismissType.Trigger);
                    ShowTutorialPointer("ReconAbilityOneButton", -30);
                    OnTutorialUseArAbility += this.HideMessage;
                }
				else
				{
					TearDown();
				}
                break;
        }
    }

    public void ShowPreCompletionMessage(int tutorialIndex)
    {
        // Overwrites current so that the TearDown below acts on this id whatever was running,
        // setting its flag and scheduling the abort.
        current = tutorialIndex;
        switch (tutorialIndex)
        {
            // Only the build-array tutorial has a pre-completion message; other ids go straight to
            // TearDown.
            case TutorialConstants.TUTORIAL_BUILD_ARRAY:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnPreComplete, NarrativeDismissType.Timed);
                break;
        }
        TearDown();
    }

    /// <summary>
    /// If the named transform is found, the old pointer is destroyed. A new one is then either
    /// parented under the transform and fitted to its tk2dSprite, or placed at the transform when
    /// it has no sprite. If the transform is not found, the existing pointer is reused (or one is
    /// created) and SetDelayedPointer receives the name and offsets.
    /// </summary>
    private void ShowTutorialPointer(string name, float yOffset = 0, bool flipped = false)
    {
        Transform location = TransformExtensions.LocateTransform(name);
        if (location != null)
        {
            GameObject prefab = Resources.Load("TutorialPointer") as GameObject;

            tk2dSprite sprite = location.gameObject.GetComponentInChildren<tk2dSprite>();

            if (sprite != null)
            {
				RemoveTutorialPointer();
                tutorialPointer = location.InstantiateAsChild(prefab).GetComponentInChildren<TutorialPointer>();
                tutorialPointer.SetToSprite(sprite, yOffset, flipped);

            }
            else
            {
				RemoveTutorialPointer();
                tutorialPointer = location.InstantiateAtLocation(prefab).GetComponentInChildren<TutorialPointer>();
                tutorialPointer.SetToTransform(location, 0f);
            }
        }
        else
        {
            // Here the previous pointer is kept rather than removed, so the same pointer object is
            // reused for the delayed target.
            if (tutorialPointer == null)
            {
                var prefab = Resources.Load("TutorialPointer") as GameObject;

                tutorialPointer = MonoExtensions.Instantiate(prefab).GetComponentInChildren<TutorialPointer>();
            }
            tutorialPointer.SetDelayedPointer(name, yOffset, flipped);
        }
    }

    private void RemoveTutorialPointer()
    {
        if (tutorialPointer != null)
        {
            // Destroys the pointer's whole GameObject and clears the reference, so the next call
            // creates a fresh one.
            Destroy(tutorialPointer.gameObject);
            tutorialPointer = null;
        }
    }

    /// <summary>
    /// Shared completion handler attached in Setup. It runs OnComplete, and through it TearDown,
    /// for whatever id is in current.
    /// </summary>
    private void HideMessage()
    {
        //Use HideCurrentNotification here instead of Abort because the AbortCurrentTutorial function will cancel the notification before it can
        //execute any special handling from the NotificationManager.  By leaving it to the NotificationManager, we can execute the third/special button 
        //notification when the current one is complete.
        Singleton<NotificationManager>.Instance.HideCurrentTutorialNotifications();
        OnComplete();
    }

    /// <summary>
    /// Detaches Setup's hook for current, resets current to TUTORIAL_NONE and hides tutorial
    /// notifications. The pointer is removed even when nothing is running. Removing a C# delegate
    /// that TearDown already removed has no effect.
    /// </summary>
    public void AbortCurrentTutorial()
    {
        // When only the notification queue is non-empty, no case matches, and only the reset and
        // the hide run.
        if (TutorialRunning())
        {
            switch (current)
            {
                case TutorialConstants.TUTORIAL_BUILD_ARRAY:
                    OnTutorialArrayBuilt = null;
                    break;

                case TutorialConstants.TUTORIAL_POINT_ZERO_DAMAGE:
                    break;

                case TutorialConstants.TUTORIAL_PULSAR_BUTTON:
                    OnTutorialPulsarButtonPressed -= this.HideMessage;
                    break;

                case TutorialConstants.TUTORIAL_BUILD_PULASR:
                    EventManager.OnPulsarPlaced -= this.HideMessage;
                    break;

                case TutorialConstants.TUTORIAL_REPAIR_PULSAR:
                    EventManager.OnPulsarRepaired -= this.HideMessage;

                    break;

                case TutorialConstants.TUTORIAL_SALVAGE_PULSAR:
                    OnTutorialEdcSalvaged = null;
                    break;

                case TutorialConstants.TUTORIAL_FOCUS_PORTAL:
                    OnTutorialPortalFocused = null;
                    break;

                case TutorialConstants.TUTORIAL_FIX_BROKEN_CHAIN:
                    OnTutorialChainFixed = null;
                    break;

                case TutorialConstants.TUTORIAL_ENTER_AR:
                    OnTutorialEnterAr = null;
                    break;

                case TutorialConstants.TUTORIAL_USE_AR_ABILITY:
                    OnTutorialUseArAbility = null;
                    break;
            }

            current = TutorialConstants.TUTORIAL_NONE;
			Singleton<NotificationManager>.Instance.HideCurrentTutorialNotifications();
        }

        RemoveTutorialPointer();
    }

    /// <summary>
    /// Shows the timed closing message for every id except point-zero damage, pulsar button and
    /// enter AR, then always tears down.
    /// </summary>
    private void OnComplete()
    {
        switch (current)
        {
            case TutorialConstants.TUTORIAL_BUILD_ARRAY:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);
                break;

            case TutorialConstants.TUTORIAL_BUILD_PULASR:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);
                break;

            case TutorialConstants.TUTORIAL_REPAIR_PULSAR:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);
                break;

            case TutorialConstants.TUTORIAL_SALVAGE_PULSAR:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);

                break;

            case TutorialConstants.TUTORIAL_FOCUS_PORTAL:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);

                break;

            case TutorialConstants.TUTORIAL_FIX_BROKEN_CHAIN:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);

                break;

            // Enter AR shows no closing message.
            case TutorialConstants.TUTORIAL_ENTER_AR:
                break;

            case TutorialConstants.TUTORIAL_USE_AR_ABILITY:
                NarrativeManager.ShowTutorialBlock(current, NarrativeTriggerType.OnComplete, NarrativeDismissType.Timed, true);

                break;
        }

        TearDown();
    }

    private void TearDown()
    {
        // Seconds before AbortCurrentTutorial runs. Pulsar button and enter AR set it to 0 and so
        // skip the wait.
        float tutorialStopDelay = 12f;
        switch (current)
        {
            case TutorialConstants.TUTORIAL_BUILD_ARRAY:
                OnTutorialArrayBuilt = null;
                // Flags are stored through PlayerDataManager, and SelectTutorial skips tutorials
                // whose flags are set.
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE);
                break;

            case TutorialConstants.TUTORIAL_POINT_ZERO_DAMAGE:
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_POINT_ZERO_DAMAGE_COMPLETE);

                break;

            case TutorialConstants.TUTORIAL_PULSAR_BUTTON:
                // Pulsar button sets no flag here; its flag is set when the build-pulsar tutorial
                // finishes.
                OnTutorialPulsarButtonPressed -= this.HideMessage;
                tutorialStopDelay = 0f;
                break;

            case TutorialConstants.TUTORIAL_BUILD_PULASR:
                EventManager.OnPulsarPlaced -= this.HideMessage;
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_BUILD_PULSAR_COMPLETE);
                // Finishing build pulsar also marks the pulsar-button tutorial complete, so
                // SelectTutorial no longer offers it.
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE);
                break;

            case TutorialConstants.TUTORIAL_REPAIR_PULSAR:
                EventManager.OnPulsarRepaired -= this.HideMessage;

                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_REPAIR_PULSAR_COMPLETE);

                break;

            case TutorialConstants.TUTORIAL_SALVAGE_PULSAR:
                OnTutorialEdcSalvaged = null;
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_SALVAGE_PULSAR_COMPLETE);

                break;

            case TutorialConstants.TUTORIAL_FOCUS_PORTAL:
                OnTutorialPortalFocused = null;
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_FOCUS_PORTAL_COMPLETE);

                break;

            case TutorialConstants.TUTORIAL_FIX_BROKEN_CHAIN:
                OnTutorialChainFixed = null;
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_FIX_BROKEN_CHAIN_COMPLETE);

                break;

            case TutorialConstants.TUTORIAL_ENTER_AR:
                tutorialStopDelay = 0f;

                OnTutorialEnterAr = null;
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_ENTER_AR_COMPLETE);

                break;

            case TutorialConstants.TUTORIAL_USE_AR_ABILITY:
                OnTutorialUseArAbility = null;
                Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_USE_AR_ABILITY_COMPLETE);

                break;
        }

        // Logs the id even when the tutorial was skipped by a stat check in Setup.
        Session.Log("Tutorial completed: " + current);
        RemoveTutorialPointer();
        // With the default 12, a tutorial torn down at time t keeps StartTutorial blocked until
        // about t + 12.
        this.CallActionDelayed(() => AbortCurrentTutorial(), tutorialStopDelay);  //NOTE: Need to cause a delay to allow any closing messages to show before tutorial is done
    }

    /// <summary>
    ///  Used in determining what state in the singleton tutorial manager a user is
    ///  so the first criteria that is neither false will be the selectedTutorial
    /// </summary>
    /// <returns></returns>
    public int SelectTutorial()
    {
        // Checks run in priority order and only the first match is returned; TUTORIAL_NONE is
        // returned if none apply. Nothing is started here.
        int selectedTutorial = TutorialConstants.TUTORIAL_NONE;
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE))
        {
            selectedTutorial = TutorialConstants.TUTORIAL_BUILD_ARRAY;
        }
        else if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE)
            && Singleton<Match>.Instance.dataStats.ReadValue(GameStatType.MATCH_PLAYTIME) > 15f)
        {
			// Side effect of calling this method: every call that reaches this branch adds
			// PulsarCost energy, whether or not the tutorial then starts.
			Singleton<Match>.Instance.ModifyAuricEnergy(Singleton<DefDataManager>.Instance.matchConstants.PulsarCost);  //Give them extra auric energy to make sure the can build a pulsar
            selectedTutorial = TutorialConstants.TUTORIAL_PULSAR_BUTTON;
        }
        else if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_ENTER_AR_COMPLETE) &&
                Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_ONE_UNLOCKED) &&
                Singleton<Match>.Instance.currentMatchDef.defId > 3 &&
                Singleton<Match>.Instance.IsVisibleNavitaCloseToPosition(Singleton<LocationService>.Instance.playerMarker.transform.position, ENTER_AR_TUTORIAL_DISTANCE) &&
                Singleton<Match>.Instance.inArRange)
        {
            // Requires all five conditions: the flag is unset, recon ability one is unlocked, the
            // match def id is above 3, a visible navita is within ENTER_AR_TUTORIAL_DISTANCE of
            // the player marker, and inArRange is true.
            selectedTutorial = TutorialConstants.TUTORIAL_ENTER_AR;
        }
        return selectedTutorial;
    }
}
