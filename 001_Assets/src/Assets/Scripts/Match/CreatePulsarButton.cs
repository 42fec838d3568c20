/*
 * Drives the match HUD toggle that enters and leaves pulsar placement. OnEnable first refreshes
 * the button's enabled state, then subscribes to toggle, click, auric energy, supply, match-start
 * and pulsar-placed events; OnDisable removes the same handlers. Energy and supply changes
 * re-check Match.CanPlacePulsar to show or hide the disabled overlay. Toggling on while a match
 * runs moves the tactical state machine to PlacingPulsarState, and toggling off returns it to
 * WaitForInputState. Match start and pulsar placement force the toggle back off.
 */
using UnityEngine;

public class CreatePulsarButton : MonoBehaviour
{
    public tk2dUIItem button;
    public tk2dUIToggleButton toggleButton;
    public tk2dTextMesh costLabel;
    public tk2dBaseSprite disabledOverlaySprite;
    private tk2dCamera mCamera;

#region lifetime
    void Awake()
    {
        LocateObjects();
    }
    
    protected virtual void LocateObjects()
    {
        // The camera is found by the MatchHudCamera tag, so the scene must contain an object with
        // that tag that carries a tk2dCamera.
        mCamera = GameObject.FindWithTag("MatchHudCamera").GetComponent<tk2dCamera>();
        if (mCamera == null)
        {
            Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", this.GetType().Name);
        }
    }

    void Start()
    {
        // The cost text is written once in Start from the match constants, so later changes to
        // PulsarCost do not show here.
        costLabel.text = Singleton<DefDataManager>.Instance.matchConstants.PulsarCost.ToString();
    }

    void OnEnable()
    {
        // The button is refreshed before the handlers are attached, so a re-enabled button matches
        // the current energy and supply at once.
        UpdatePulsarPlacementButton();
        toggleButton.OnToggle += ButtonClicked;
        button.OnClick += CheckAuric;
        Match.OnAuricEnergyModified += AuricEnergyModified;
        Match.OnSupplyModified += SupplyModified;
        Match.OnMatchStarted += ManualToggleOff;
        EventManager.OnPulsarPlaced += PulsarPlaced;
    }

    void OnDisable()
    {
        button.OnClick -= CheckAuric;
        toggleButton.OnToggle -= ButtonClicked;
        Match.OnAuricEnergyModified -= AuricEnergyModified;
        Match.OnSupplyModified -= SupplyModified;
        Match.OnMatchStarted -= ManualToggleOff;
        EventManager.OnPulsarPlaced -= PulsarPlaced;
    }
	
#endregion

    void CheckAuric()
    {
        Singleton<Match>.Instance.EnoughAuricEnergy(Singleton<DefDataManager>.Instance.matchConstants.PulsarCost);
    }

    void ButtonClicked(tk2dUIToggleButton button)
    {
        // Toggle changes outside a running match leave the tactical state untouched.
        if (Singleton<Match>.Instance.matchRunning)
        {
            if (button.IsOn == true)
            {
                TutorialManager.TriggerOnTutorialPulsarButtonPressed();
                
                // The pulsar tutorial starts on every press until the
                // TUTORIAL_BUILD_PULSAR_COMPLETE flag is set.
                if (Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_BUILD_PULSAR_COMPLETE) == false)
                    Singleton<TutorialManager>.Instance.StartPulsarTutorial();
                
                TacticalStateMachine.Instance.Goto(TacticalStateType.PlacingPulsarState);   
            }
            else
            {
                TacticalStateMachine.Instance.Goto(TacticalStateType.WaitForInputState);                  
            }
        }
    }

    void AuricEnergyModified(int delta, int curAuricEnergy, int maxAuricEnergy)
    {
        UpdatePulsarPlacementButton();
    }

    void SupplyModified(int delta, int curSupply, int maxSupply)
    {
        UpdatePulsarPlacementButton();
    }

    void UpdatePulsarPlacementButton()
    {
        if (Singleton<Match>.Instance.CanPlacePulsar() == false)
        {
            disabledOverlaySprite.gameObject.SetActive(true);
            // Disabling the toggle component stops it from reacting, and the overlay shows the
            // locked look. The two always change together.
            toggleButton.enabled = false;
        }
        else
        {
            disabledOverlaySprite.gameObject.SetActive(false);
            toggleButton.enabled = true;            
        }
    }

    void PulsarPlaced()
    {
        // The toggle reset after placement is run through CallActionDelayed, not directly inside
        // the OnPulsarPlaced callback.
        MonoExtensions.CallActionDelayed(this, ManualToggleOff);
    }

    void ManualToggleOff()
    {
        toggleButton.IsOn = false;
    }

    protected virtual void OnDestroy()
    {
        
    }
}
