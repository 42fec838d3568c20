/*
 * Popup data for the "PopupPhoneCall" prefab, carrying a character name and a required close
 * callback.
 */
using UnityEngine;

public class PopupDataPhoneCall : PopupDataBase
{
    public string characterName;
    public EventManager.VoidDelegate onCloseClicked;

    public PopupDataPhoneCall(string characterName, EventManager.VoidDelegate closeCallback)
    {
        this.characterName = characterName;
        this.onCloseClicked = closeCallback;

        this.prefabName = "PopupPhoneCall";
    }

}
