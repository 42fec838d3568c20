/*
 * Popup data naming the "PopupCredits" prefab.
 */
using UnityEngine;

public class PopupDataCredits : PopupDataBase
{
    public PopupDataCredits()
    {
        prefabName = "PopupCredits";
    }
}
