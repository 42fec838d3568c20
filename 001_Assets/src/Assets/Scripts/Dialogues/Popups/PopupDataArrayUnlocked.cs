/*
 * Popup data for the "PopupArrayUnlocked" prefab, carrying the unlocked array definition.
 */
using UnityEngine;

public class PopupDataArrayUnlocked : PopupDataBase
{
    public DefEdcArray defEdcArray;

    public PopupDataArrayUnlocked(DefEdcArray defEdcArray)
    {
        this.defEdcArray = defEdcArray;
        this.prefabName = "PopupArrayUnlocked";
    }
}
