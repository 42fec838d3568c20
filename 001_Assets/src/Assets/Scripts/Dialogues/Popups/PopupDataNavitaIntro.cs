/*
 * Popup data for the "PopupNavitaIntro" prefab, carrying a navita definition.
 */
using UnityEngine;

public class PopupDataNavitaIntro : PopupDataBase
{
    public DefNavita defNavita;

    public PopupDataNavitaIntro(DefNavita defNavita)
    {
        this.defNavita = defNavita;
        this.prefabName = "PopupNavitaIntro";
    }
}
