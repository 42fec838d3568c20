/*
 * Radial panel for a selected pulsar with repair, salvage and aggro buttons. While enabled, it
 * mirrors repair and sale permissions, costs and aggro state from EventManager, and forwards
 * clicks to MatchHud. UpdateButtons lays the child buttons out in a row, and SetPointZero hides
 * the repair controls for the point-zero pulsar.
 */
using UnityEngine;

/// <summary>
///  When a pulsar is selected
/// </summary>
public class SelectedPulsarPanel : RadialPanel
{
    public RepairButton repairButton;
    public SalvageButton salvageButton;
    public AggroPulsarButton aggroButton;
    public tk2dSprite circularDecoration;
    public tk2dTextMesh hpTextMesh;


    [HideInInspector]
    public GuiButton[] buttons;

    #region Unity

    protected override void Awake()
    {
        base.Awake();

        // Only the GuiButton children present at Awake are captured and laid out later.
        this.buttons = this.GetComponentsInChildren<GuiButton>();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Each subscription here has a matching removal in OnDisable, so a panel that is disabled
        // and re-enabled does not fire handlers twice.
        EventManager.OnAllowPulsarRepair += this.AllowPulsarRepair;
        EventManager.OnAllowPulsarSale += this.AllowPulsarSale;
        EventManager.OnPulsarAggroToggled += this.SetAggroState;

        // Events
        this.repairButton.AddClickEvent(this.HandleRepairSelectedPulsarClicked);
        this.salvageButton.AddClickEvent(this.HandleSalvageSelectedPulsarClicked);
        this.aggroButton.AddClickEvent(this.HandleAggroSelectedPulsarClicked);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        EventManager.OnAllowPulsarRepair -= this.AllowPulsarRepair;
        EventManager.OnAllowPulsarSale -= this.AllowPulsarSale;
        EventManager.OnPulsarAggroToggled -= this.SetAggroState;

        //Unregister events
        this.repairButton.RemoveClickEvent(this.HandleRepairSelectedPulsarClicked);
        this.salvageButton.RemoveClickEvent(this.HandleSalvageSelectedPulsarClicked);
        this.aggroButton.RemoveClickEvent(this.HandleAggroSelectedPulsarClicked);
    }

    #endregion

    /// <summary>
    /// Salvage fires only once the button has reached full scale; taps during its opening tween do
    /// nothing.
    /// </summary>
    void HandleSalvageSelectedPulsarClicked(tk2dUIItem obj)
    {
        // check if button is open
        if(this.salvageButton.tweenItem.IsMaxScale)
        {
            MatchHud.TriggerSalvageSelectedPulsar();
        }
    }

    /// <summary>
    /// Repair and aggro clicks go straight to MatchHud without the scale check.
    /// </summary>
    void HandleRepairSelectedPulsarClicked(tk2dUIItem obj)
    {
        MatchHud.TriggerRepairSelectedPulsar();
    }

    void HandleAggroSelectedPulsarClicked(tk2dUIItem obj)
    {
        MatchHud.TriggerAggroSelectedPulsar();
    }

    /// <summary>
    /// Stores the allowed flag and cost, then re-checks affordability against the match's current
    /// and maximum auric energy so the button state matches the new cost.
    /// </summary>
    void AllowPulsarRepair(bool allow, int value)
    {
        
        this.repairButton.allowed = allow;

        this.repairButton.CostLabel.text = value.ToString();
        this.repairButton.aeCost = value;
        this.repairButton.CheckIfPlayerCanAffordRepair(0, Singleton<Match>.Instance.curAuricEnergy, Singleton<Match>.Instance.maxAuricEnergy);
    }

    void AllowPulsarSale(bool allow, int value)
    {
        this.salvageButton.SetActive(allow);

        this.salvageButton.CostLabel.text = value.ToString();
    }

    /// <summary>
    /// Green marks aggro on, red marks it off.
    /// </summary>
    void SetAggroState(bool aggro)
    {
        if(aggro)
        {
            this.aggroButton.sprite.color = Color.green;
        }
        else
        {
            this.aggroButton.sprite.color = Color.red;
        }
    }

    /// <summary>
    /// The point-zero pulsar hides both the circular decoration and the repair button; any other
    /// pulsar shows them.
    /// </summary>
    public void SetPointZero(bool isPointZero)
    {
        if(isPointZero)
        {
            this.circularDecoration.gameObject.SetActive(false);
            this.repairButton.SetActive(false);
        }
        else
        {
            this.circularDecoration.gameObject.SetActive(true);
            this.repairButton.SetActive(true);
        }
    }

	public override void UpdateButtons(tk2dCamera cam, Vector3 worldPosition)
    {
        base.UpdateButtons(cam, worldPosition);

        // Each button is scaled to 1.2 and laid out by index. The slot width w is 1.3 times the
        // repair button's disabled sprite width, and x = i*w - w/2. With a 50x40 sprite, w = 65,
        // so buttons land at x -32.5, 32.5, 97.5 and y 60 (1.5 times the height).
        for(int i=0; i<this.buttons.Length; i++)
        {
            GameObject button = this.buttons[i].gameObject;

            float scale = 1.2f;

            button.transform.localScale = new Vector3(scale, scale, scale);
            button.transform.SetLocalPositionY(this.radius);

            float spriteWidth = this.repairButton.DisabledSprite.GetWidth();

            float buttonWidth = spriteWidth * 1.3f;
            float repairIconHeight = this.repairButton.DisabledSprite.GetHeight();

            button.transform.SetLocalPositionX(i * buttonWidth - buttonWidth / 2);
            button.transform.SetLocalPositionY(repairIconHeight * 1.5f);
        }

        // The aggro button is hidden after every layout pass, whatever state it had before.
        this.aggroButton.SetActive(false);
    }
}
