using UnityEngine;

// Generic button with a tk2d UI item, a text label and an icon
public class ButtonControl : GuiBase
{
    /// <summary>
    /// label and icon may be left unset; ButtonList checks both before using them.
    /// </summary>
    public tk2dUIItem item;
    public tk2dTextMesh label;
    public tk2dBaseSprite icon;
}
