/*
 * GuiButton variant holding selected and disabled sprites and a cost label; Awake only defers to
 * the base class.
 */
using UnityEngine;
using Matrix.Data;

#pragma warning disable 649 // Never assigned to warning

public class PulsarPlacementButton : GuiButton {

    public tk2dBaseSprite SelectedSprite;
    public tk2dBaseSprite DisabledSprite;

    public tk2dTextMesh CostLabel;

    protected override void Awake() {
        base.Awake();
    }

}
