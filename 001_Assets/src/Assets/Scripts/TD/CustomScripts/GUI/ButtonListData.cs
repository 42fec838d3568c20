/*
 * Describes a GUI button list: the container prefab to spawn, the button prefab (taken from the
 * ButtonType enum name), and optional labels, sprite names and callbacks. RadialListData keeps the
 * same fields, swaps the container prefab name and adds a radius.
 */
using UnityEngine;




public class ButtonListData : GuiDataBase {

    public string buttonPrefabName;
    public string[] options;
    public string[] spriteNames;
    public ButtonListCallback listCallback;
    public EventManager.VoidDelegate[] buttonCallbacks;

    public ButtonListData(ButtonType buttonType, string[] options = null, string[] spriteNames = null, ButtonListCallback listCallback = null, EventManager.VoidDelegate[] buttonCallbacks = null) {
        
        prefabName = "ButtonList";

        // The enum member's name is used directly as the button prefab name, so renaming a
        // ButtonType member changes this string.
        buttonPrefabName = buttonType.ToString();
        this.options = options;
        this.spriteNames = spriteNames;
        this.listCallback = listCallback;
        this.buttonCallbacks = buttonCallbacks;
    }
}

public class RadialListData : ButtonListData {
    public float radius;

    public RadialListData(ButtonType buttonType, float radius = 50, string[] options = null, string[] spriteNames = null, ButtonListCallback listCallback = null, EventManager.VoidDelegate[] buttonCallbacks = null) : base(buttonType, options, spriteNames, listCallback, buttonCallbacks) {
        // Runs after the base constructor, so it replaces the "ButtonList" prefab name set there.
        prefabName = "RadialButtonList";
        this.radius = radius;
    }
}
