/*
 * Button for picking an array in a loadout. It has four states (Active, Selected, Unselected,
 * Disabled), which UpdateUI turns into sprite visibility and into whether the up/down button
 * responds. While enabled, it listens for auric-energy changes and moves between Active and
 * Disabled as the array's cost becomes affordable or not. Selecting one button switches every
 * other EdcArrayButton under the same parent to Unselected.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class EdcArrayButton : GuiButton {

    public tk2dSprite WidthSprite;

    public tk2dBaseSprite SelectedSprite;
    public tk2dBaseSprite DisabledSprite;
    public tk2dBaseSprite UnselectedSprite;
    public tk2dBaseSprite colorOverlaySprite;

    public tk2dTextMesh CostLabel;
    public tk2dTextMesh NameLabel;

    public tk2dUIUpDownButton upDownButton;

    [HideInInspector]
    public int Index;

    public EdcArrayButtonState State = EdcArrayButtonState.Active;

    public DefEdcArray edcArrayDef;

    public int aeCost;

    public Collider buttonCollider;

    public override void Start() {
        base.Start();
        if (DisabledSprite != null) {
            // Hides only the renderer here; UpdateUI later shows or hides the disabled sprite
            // through its game object instead.
            DisabledSprite.enabled = false;
        }

        UpdateUI();
    }

    public float GetWidth() {
        return WidthSprite.GetWidth();
    }

    public void IsButton(bool isButton) {
        buttonCollider.enabled = isButton;
    }

    private void OnEnable() {
        // Subscribed only while enabled, so a hidden button does not react to energy changes and
        // is not left attached to the static event.
        Match.OnAuricEnergyModified += CheckIfPlayerCanAffordArray;
    }

    private void OnDisable() {
        Match.OnAuricEnergyModified -= CheckIfPlayerCanAffordArray;
    }

    private void CheckIfPlayerCanAffordArray(int delta, int curAuricEnergy, int maxAuricEnergy) {
        // When affordable, Disabled returns to Active and Unselected is redrawn to drop its greyed
        // look. When not affordable, every state except Unselected becomes Disabled, Selected
        // included.
        if (Singleton<Match>.Instance.CanPlaceArray(aeCost)) {
            if (State == EdcArrayButtonState.Disabled) {
                SetActive();
            }
            if (State == EdcArrayButtonState.Unselected) {
                UpdateUI();
            }
        } else {
            if (State != EdcArrayButtonState.Unselected) {
                SetDisabled();
            }
        }
    }

    public void SetUnselected() {
        State = EdcArrayButtonState.Unselected;
        UpdateUI();
    }

    public void SetDisabled() {
        State = EdcArrayButtonState.Disabled;
        UpdateUI();
    }

    public void SetActive() {
        State = EdcArrayButtonState.Active;
        UpdateUI();
    }

    public void SetSelected() {
        State = EdcArrayButtonState.Selected;
        UpdateUI();
    }

    void UpdateUI() {
        if (edcArrayDef.isOffensive) {
            colorOverlaySprite.color = MatchColors.ArrayLoadoutOffensive;
        } else {
            colorOverlaySprite.color = MatchColors.ArrayLoadoutDefensive;
        }

        // Without an up/down button, only the overlay colour is applied.
        if (upDownButton != null) {
            UnselectedSprite.gameObject.SetActive(false);
            if (State == EdcArrayButtonState.Selected) {
                SelectedSprite.gameObject.SetActive(true);
                // Siblings set to Unselected never re-enter this branch, so the loop does not
                // recurse. The this-check skips the selected button itself, which
                // GetComponentsInChildren on the parent also returns.
                foreach (EdcArrayButton arrayButton in transform.parent.GetComponentsInChildren<EdcArrayButton>()) {
                    if (arrayButton != this) {
                        arrayButton.SetUnselected();
                    }
                }
            } else {
                SelectedSprite.gameObject.SetActive(false);
            }
            // An Unselected button that cannot be afforded looks disabled without changing State,
            // so it can recover on a later energy change.
            if (State == EdcArrayButtonState.Disabled || (State == EdcArrayButtonState.Unselected && Singleton<Match>.Instance.CanPlaceArray(aeCost) == false)) {
                DisabledSprite.gameObject.SetActive(true);
                upDownButton.enabled = false;
            } else if (State == EdcArrayButtonState.Unselected) {
                UnselectedSprite.gameObject.SetActive(true);
                DisabledSprite.gameObject.SetActive(false);
                upDownButton.enabled = true;
            } else {
                DisabledSprite.gameObject.SetActive(false);
                upDownButton.enabled = true;
            }
        }
    }

    /// <summary>
    /// Restores the disabled sprite's scale, then picks Active or Disabled from current
    /// affordability.
    /// </summary>
    public void Reset() {
        DisabledSprite.transform.localScale = Vector3.one;
        if (Singleton<Match>.Instance.CanPlaceArray(aeCost)) {
            SetActive();
        } else {
            SetDisabled();
        }
    }
}
