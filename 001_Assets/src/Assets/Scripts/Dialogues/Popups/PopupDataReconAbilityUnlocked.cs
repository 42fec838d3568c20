/*
 * Popup data for the "PopupReconAbilityUnlocked" prefab, carrying the ability number.
 */
using UnityEngine;

public class PopupDataReconAbilityUnlocked : PopupDataBase
{
    public int reconAbilityNumber;

    public PopupDataReconAbilityUnlocked(int reconAbilityNum)
    {
        this.reconAbilityNumber = reconAbilityNum;
        this.prefabName = "PopupReconAbilityUnlocked";
    }

}
