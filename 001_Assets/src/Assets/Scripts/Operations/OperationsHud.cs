/*
 * Runs the operations-screen HUD: the nanos count, the edit-loadout and game-stats buttons, the
 * back-to-save-select button, one select button per match, and the mission navigation row.
 * OnEnable subscribes to nanos, save-load, mode-switch and popup-dismissed events, wires the three
 * buttons, and then builds everything once through UpdateOperationsHud. OnDisable removes those
 * same subscriptions. Most building steps run only when an Operations instance already exists.
 * Player progress decides which controls appear: match 1 complete shows the action buttons, and
 * match 5 unlocked shows the mission row. Flags and the nanos total decide whether the loadout
 * button glows.
 */
using UnityEngine;

public partial class OperationsHud : MonoBehaviour
{
    public tk2dTextMesh nanosTextMesh;
    public tk2dSprite nanosSprite;
    public tk2dUIItem editLoadoutButton;
    public tk2dUIItem gameStatsButton;
    
    public GameObject selectMatchButtonPrefab;
    public GameObject operationDecorationPrefab;
    
    public tk2dUIItem backToSaveSelectButton;
    
    private tk2dCamera mCamera;
    public Transform currentLoadoutTransform;
    
    public GameObject arraySlotPrefab;
    
    public ParticleSystem editLoadoutParticleSystem;
    
    public Transform operationsButtonsContainer;
    public GameObject operationNavigationParent;
    
    public OffscreenIndicator playerMarkerOffscreenIndicator;
    
    public tk2dTextMesh backButtonLabel;
    public tk2dTextMesh loadoutButtonLabel;
    public tk2dTextMesh statsButtonLabel;
    
    TutorialPointer tutorialPointer;
    
#region lifetime
    protected virtual void Awake() {
        LocateObjects();
    }
    
    protected virtual void LocateObjects()
    {
        // The lookup uses the OperationsHudCamera tag. The same camera is later handed to every
        // match select button.
        mCamera = GameObject.FindWithTag("OperationsHudCamera").GetComponent<tk2dCamera>();
        if (mCamera == null)
        {
            Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", this.GetType().Name);
        }
    }
    
    void OnEnable()
    {
        PlayerDataManager.OnNanosModified +=  NanosModified;
        PlayerDataManager.OnSaveDataLoaded += SaveDataLoaded;
        GameManager.OnSwitchGameMode += GameModeChanged;
        
        EventManager.OnLastPopupDismissed += UpdateOperations;
        
        editLoadoutButton.OnClick += EditLoadoutButtonClicked;
        gameStatsButton.OnClick += ShowGameStats;
        backToSaveSelectButton.OnClick += BackToSaveSelectClicked;
        
        // The HUD is built after subscribing, so events raised during the build reach the
        // handlers.
        UpdateOperationsHud();
    }

    void OnDisable()
    {
        PlayerDataManager.OnNanosModified -= NanosModified;
        PlayerDataManager.OnSaveDataLoaded -= SaveDataLoaded;
        GameManager.OnSwitchGameMode -= GameModeChanged;
        
        EventManager.OnLastPopupDismissed -= UpdateOperations;
        
        editLoadoutButton.OnClick -= EditLoadoutButtonClicked;
        gameStatsButton.OnClick -= ShowGameStats;
        backToSaveSelectButton.OnClick -= BackToSaveSelectClicked;

        if (tutorialPointer != null)
            tutorialPointer.gameObject.DestroySelf();
    }
#endregion

    void UpdateOperationsHud()
    {
        // When Operations has no instance, the match, mission, loadout and nanos setup is skipped.
        // The offscreen indicator, the nanos highlight and the button labels are still handled
        // below.
        if (Singleton<Operations>.HasPrivateInstance())
        {
            UpdateOperations();
            UpdateCurrentLoadout();
            // This runs before AddSelectMatchButtons, so the mission container's final visibility
            // is decided there by the match-5 check, not by the match-1 check.
            UpdateVisibleButtonsForTutorial();
            SetNanos(Singleton<PlayerDataManager>.Instance.curNanos);
            AddSelectMatchButtons();
            Singleton<MatchSelectionDropdown>.Instance.gameObject.SetActive(false);
        }
        if (playerMarkerOffscreenIndicator != null)
        {
            playerMarkerOffscreenIndicator.gameObject.SetActive(true);
            // The indicator is given the HUD camera and follows the LocationService player marker,
            // so it can point at the player when the marker is off screen.
            playerMarkerOffscreenIndicator.SetCamera(GameObject.FindWithTag("OperationsHudCamera").GetComponent<tk2dCamera>());
            playerMarkerOffscreenIndicator.followTransform = Singleton<LocationService>.Instance.playerMarker.transform;
        }
        
        if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SHOW_NANOS_HIGHLIGHT))
        {
            // HighlightNanos is scheduled 4.5 seconds after each build while SHOW_NANOS_HIGHLIGHT
            // is set.
            MonoExtensions.CallActionDelayed(this, HighlightNanos, 4.5f);
        }

        // The labels are re-localized on every enable, so a language change shows up the next time
        // the HUD appears.
        backButtonLabel.text = Localization.Get("ButtonSaveSelect");
        loadoutButtonLabel.text = Localization.Get("ButtonEditLoadout");
        statsButtonLabel.text = Localization.Get("ButtonGameStats");
    }
    
    void UpdateVisibleButtonsForTutorial()
    {
        var showActionButtons = true;
        // Until match 1 is complete, the loadout, stats, mission row and nanos display are hidden.
        // The back button stays visible in every case.
        if (Singleton<PlayerDataManager>.Instance.GetMatchData(1).isComplete == false)
        {
            showActionButtons = false;
        }
        
        editLoadoutButton.gameObject.SetActive(showActionButtons);
        gameStatsButton.gameObject.SetActive(showActionButtons);
        operationsButtonsContainer.gameObject.SetActive(showActionButtons);
        
        backToSaveSelectButton.gameObject.SetActive(true);
        // This hides the parent of the nanos text, so everything grouped under that parent hides
        // with it.
        nanosTextMesh.transform.parent.gameObject.SetActive(showActionButtons);
    }
    
    void BackToSaveSelectClicked()
    {
        // The first MasterAudio playlist controller is switched to the TitleScreen playlist before
        // the game state changes.
        DarkTonic.MasterAudio.PlaylistController.Instances[0].ChangePlaylist("TitleScreen", true);
        GameStateMachine.Instance.Goto(GameStateType.SaveSlotSelect);
    }

    void EditLoadoutButtonClicked()
    {
        // Both popup buttons first hide matches and missions, then push their popup onto the
        // PopupManager stack.
        Singleton<Operations>.Instance.HideMatchesAndMissions();
        var data = new PopupDataArrayLoadOut();
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupArrayLoadOut>(data);
    }
    
    void ShowGameStats()
    {
        Singleton<Operations>.Instance.HideMatchesAndMissions();
        var data = new PopupDataGameStats();
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupGameStats>(data);
    }

    void GameModeChanged(GameModeType newMode)
    {
        switch(newMode)
        {
        case GameModeType.Operations:
            
            break;
        default:
            break;
        }
    }
    
    void AddSelectMatchButtons()
    {
        // A button is created only for a match that has none yet, so repeated builds do not
        // duplicate buttons. Each new button is parented to this HUD, given the HUD camera, and
        // linked both ways with its OperationsMatch before its UI is drawn.
        foreach(var go in Singleton<Operations>.Instance.matches)
        {
            var opMatch = go.GetComponent<OperationsMatch>();
            if(opMatch.matchSelectButton == null)
            {
                var newButton = GameObject.Instantiate(selectMatchButtonPrefab) as GameObject;
                newButton.transform.parent = transform;
                var matchButton = newButton.GetComponent<MatchSelectButton>();
                matchButton.SetCamera(mCamera);
                matchButton.operationsMatch = opMatch;
                opMatch.matchSelectButton = matchButton;
                matchButton.UpdateUI();
            }
        }
        
        // Once match 5 is unlocked, the mission row is rebuilt from scratch on each call. Old
        // children are destroyed with Destroy, which Unity carries out at the end of the frame.
        if(Singleton<PlayerDataManager>.Instance.GetMatchData(5).isUnlocked)
        {
            int counter = 0;
            operationNavigationParent.SetActive(true);
            operationsButtonsContainer.gameObject.SetActive(true);
            foreach(Transform child in operationsButtonsContainer)
                GameObject.Destroy(child.gameObject);
            
            // shouldBeGreen records whether the previous mission was unlocked. A button turns
            // green when it is unlocked and the next mission is locked, or when it is unlocked and
            // last. For the sequence unlocked, unlocked, locked, unlocked, the second and fourth
            // buttons turn green.
            bool shouldBeGreen = false;
            OperationSelectButton previousButton = null;
            foreach(var mission in Singleton<Operations>.Instance.missions)
            {
                var buttonPrefab = Resources.Load("OperationSelectButton") as GameObject;
                var newButton = operationsButtonsContainer.InstantiateAsChild(buttonPrefab);
                // Buttons are spaced 35 units apart starting at x = -105. The first button sits at
                // -105, the fourth at 0 and the seventh at 105.
                newButton.transform.SetLocalPositionX(counter * 35f - 105f);
                var opMission = mission.GetComponent<OperationsMission>();
                newButton.GetComponent<OperationSelectButton>().opMission =opMission;
                newButton.GetComponent<OperationSelectButton>().numberTextMesh.text = opMission.missionNumber.ToString();
                
                if(!opMission.isUnlocked)
                {
                    newButton.GetComponent<OperationSelectButton>().SetLockedSprite();
                    if(shouldBeGreen && previousButton != null)
                    {
                        previousButton.GetComponentInChildren<tk2dSprite>().color = Color.green;
                    }
                    shouldBeGreen = false;
                }
                else
                {
                    shouldBeGreen = true;
                }    
                
                previousButton = newButton.GetComponent<OperationSelectButton>();
                counter++;
            }
            
            if(shouldBeGreen && previousButton != null)
            {
                previousButton.GetComponentInChildren<tk2dSprite>().color = Color.green;
            }
        }
        else
        {
            // Before match 5 unlocks, both the navigation parent and the mission container are
            // hidden.
            operationNavigationParent.SetActive(false);
            operationsButtonsContainer.gameObject.SetActive(false);
        }        
    }

    void SelectOperation(tk2dUIItem uiItem)
    {
    }
    
    /// <summary>
    /// This also runs whenever the last popup is dismissed. It refreshes the loadout glow, then
    /// runs the unlock check, then updates match and mission visibility.
    /// </summary>
    void UpdateOperations()
    {
        UpdateCurrentLoadout();
        Singleton<Operations>.Instance.CheckUnlock();
        Singleton<Operations>.Instance.UpdateMatchAndMissionVisibility();
    }
    
    void UpdateCurrentLoadout()
    {
        // Without a PlayerDataManager instance, the particle system is left as it is.
        if(!Singleton<PlayerDataManager>.HasPrivateInstance())
            return;
            
        // The tutorial glow needs three things: the array-upgrade tutorial is not yet done, the
        // highest unlocked match id is above 1, and nanos are strictly above 125. At 126 nanos it
        // glows; at 125 it does not.
        bool tutorialShouldGlow = !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE) &&
            Singleton<PlayerDataManager>.Instance.highestUnlockedMatchData.matchDefId > 1 &&
            Singleton<PlayerDataManager>.Instance.curNanos > 125;
            
        bool modelsShouldGlow = Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.NEW_ARRAY_UNLOCKED);
        
        // Either reason plays the edit-loadout particles. When neither applies, they stop.
        if( modelsShouldGlow || tutorialShouldGlow)
            editLoadoutParticleSystem.Play();
        else
            editLoadoutParticleSystem.Stop();
    }

    void SetNanos(int nanos)
    {
        nanosTextMesh.text = nanos.ToString();
    }
    
    void SaveDataLoaded()
    {
        // After a save loads, the value is read back from PlayerDataManager. NanosModified instead
        // uses the total passed with the event.
        SetNanos(Singleton<PlayerDataManager>.Instance.curNanos);
    }

    void NanosModified(int totalNanos, int delta)
    {
        SetNanos(totalNanos);
    }

#region cleanup
    protected virtual void OnDestroy() {
        
    }
#endregion
}
