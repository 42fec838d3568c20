/*
 * Popup data for the "PopupArrayUpgrade" prefab, carrying the array definition id and an optional
 * close callback.
 */
using UnityEngine;

public class PopupDataArrayUpgrade : PopupDataBase
{
    public int edcArrayDefId;
    public EventManager.VoidDelegate buttonCloseClicked;

    public PopupDataArrayUpgrade(int edcArrayDefId, EventManager.VoidDelegate buttonCloseClicked = null)
    {
        this.prefabName = "PopupArrayUpgrade";
        this.edcArrayDefId = edcArrayDefId;
        this.buttonCloseClicked = buttonCloseClicked;
    }
}
