/*
 * Popup data for the "PopupGameStats" prefab with an optional close callback.
 */
using UnityEngine;

public class PopupDataGameStats : PopupDataBase
{
    public EventManager.VoidDelegate buttonCloseClicked;

    public PopupDataGameStats(EventManager.VoidDelegate buttonCloseClicked = null)
    {
        this.prefabName = "PopupGameStats";
        this.buttonCloseClicked = buttonCloseClicked;
    }

}
