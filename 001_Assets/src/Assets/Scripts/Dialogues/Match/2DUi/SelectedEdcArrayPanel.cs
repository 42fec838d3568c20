/*
 * Radial panel for a selected array. It collects its child GuiButtons once, shows the salvage
 * button with a localized caption and cost when array sale is allowed, and asks MatchHud to
 * salvage on click. Each layout pass stacks every button at the same spot.
 */
using UnityEngine;
using UnityEngine.UI;

///
/// When an array is selected 
/// 
public class SelectedEdcArrayPanel : RadialPanel
{
    public SalvageButton salvageButton;

    [HideInInspector]
    public GuiButton[] buttons;

    #region Unity

    protected override void Awake()
    {
        base.Awake();

        // Captured once in Awake, so the array holds only the children present at that moment.
        this.buttons = this.GetComponentsInChildren<GuiButton>();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        EventManager.OnAllowArraySale += this.AllowArraySale;

        // Events
        this.salvageButton.AddClickEvent(this.HandleSalvageClicked);
    }

    public override void OnDisable()
    {
        base.OnDisable();

        EventManager.OnAllowArraySale -= this.AllowArraySale;

        //Unregister events
        this.salvageButton.RemoveClickEvent(this.HandleSalvageClicked);
    }

    #endregion

    /// <summary>
    /// Clicks that land while the salvage button is still scaling open are ignored.
    /// </summary>
    void HandleSalvageClicked(tk2dUIItem obj)
    {
        // check if button is open
        if(this.salvageButton.tweenItem.IsMaxScale)
        {
            MatchHud.TriggerSalvageSelectedArray();
        }
    }

    void AllowArraySale(bool allow, int value)
    {
		this.salvageButton.SetActive(allow);
		this.salvageButton.CaptionLabel.text = Localization.Get("ButtonSalvageArray");
        this.salvageButton.CostLabel.text = value.ToString();

        // Each change in sale state places the salvage button at local y -80.
        this.salvageButton.transform.SetLocalPositionY(-80);
    }

    public override void UpdateButtons(tk2dCamera cam, Vector3 worldPosition)
    {
        base.UpdateButtons(cam, worldPosition);

        // Every child button goes to local (0, -60) at unit scale, so all of them sit at one point
        // under the panel.
        for(int i=0; i<this.buttons.Length; i++)
        {
            GameObject button = this.buttons[i].gameObject;
            button.transform.SetLocalPositionX(0);
            button.transform.SetLocalPositionY(-60);
            button.transform.localScale = Vector3.one;
        }
    }
}
