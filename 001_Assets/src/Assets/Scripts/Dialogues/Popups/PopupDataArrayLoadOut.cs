/*
 * Popup data for the "PopupArrayLoadOut" prefab with an optional close callback.
 */
using UnityEngine;

public class PopupDataArrayLoadOut : PopupDataBase
{
    public EventManager.VoidDelegate buttonCloseClicked;

    public PopupDataArrayLoadOut(EventManager.VoidDelegate buttonCloseClicked = null)
    {
        this.prefabName = "PopupArrayLoadOut";
        this.buttonCloseClicked = buttonCloseClicked;
    }
}
