/*
 * Popup data for the "PopupPhoneCallIncoming" prefab, carrying a character name and a required
 * close callback.
 */
using UnityEngine;

public class PopupDataPhoneCallIncoming : PopupDataBase
{
    public string characterName;
    public EventManager.VoidDelegate onCloseClicked;

    public PopupDataPhoneCallIncoming(string characterName, EventManager.VoidDelegate closeCallback)
    {
        this.characterName = characterName;
        this.onCloseClicked = closeCallback;

        this.prefabName = "PopupPhoneCallIncoming";
    }
}
