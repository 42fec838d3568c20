/*
 * GuiButton variant that only adds a caption text mesh reference.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class AggroPulsarButton : GuiButton {

    public tk2dTextMesh CaptionLabel;

}
