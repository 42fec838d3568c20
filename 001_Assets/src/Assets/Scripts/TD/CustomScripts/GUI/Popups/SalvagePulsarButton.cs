/*
 * GuiButton variant that only adds caption and cost text mesh references.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class SalvagePulsarButton : GuiButton {

    public tk2dTextMesh CaptionLabel;
    public tk2dTextMesh CostLabel;
}
