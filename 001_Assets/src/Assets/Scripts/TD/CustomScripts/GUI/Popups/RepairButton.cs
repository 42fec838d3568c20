/*
 * Repair button that enables itself only while the repair is both allowed and affordable, tracking
 * auric-energy changes while enabled.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class RepairButton : GuiButton {

    public RepairButtonState State;

    public tk2dBaseSprite DisabledSprite;

    public tk2dTextMesh CaptionLabel;
    public tk2dTextMesh CostLabel;

    public tk2dUIUpDownButton upDownButton;

    public int aeCost;

    public bool allowed;

    private void OnEnable() {
        Match.OnAuricEnergyModified += CheckIfPlayerCanAffordRepair;
        // Evaluates once on enable, with a zero delta, so the button matches current energy before
        // any event arrives.
        CheckIfPlayerCanAffordRepair(0, Singleton<Match>.Instance.curAuricEnergy, Singleton<Match>.Instance.maxAuricEnergy);
    }

    private void OnDisable() {
        Match.OnAuricEnergyModified -= CheckIfPlayerCanAffordRepair;
    }

    public void CheckIfPlayerCanAffordRepair(int delta, int curAuricEnergy, int maxAuricEnergy) {
        bool canAfford = curAuricEnergy >= aeCost;
        // For example, with a cost of 50, the button is disabled at 40 energy and becomes Active
        // at 60 when allowed is set. A button already Active is left as it is, and changes to
        // allowed apply at the next check.
        if (canAfford && allowed) {
            if (State == RepairButtonState.Disabled) {
                SetActive();
            }
        } else {
            SetDisabled();
        }
    }

    public void SetDisabled() {
        State = RepairButtonState.Disabled;
        UpdateUI();
    }

    public void SetActive() {
        State = RepairButtonState.Active;
        UpdateUI();
    }

    void UpdateUI() {
        if (State == RepairButtonState.Disabled) {
            DisabledSprite.gameObject.SetActive(true);
            upDownButton.enabled = false;
        } else {
            DisabledSprite.gameObject.SetActive(false);
            upDownButton.enabled = true;
        }
    }
}
