/*
 * Toggles the player's language between English and French and shows the current choice on its
 * label.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class ChangeLanguageButton : MonoBehaviour {

    public tk2dTextMesh languageName;
    public PopupChooseSaveFile popupChooseSaveFile;

    private void Start() {
        // Any language other than English is shown as French here, and ChangeLanguage switches it
        // to English.
        if (Singleton<PlayerDataManager>.Instance.GetLanguage() == Language.English) {
            languageName.text = Localization.Get("English");
        } else {
            languageName.text = Localization.Get("French");
        }
    }

    void ChangeLanguage() {
        if (Singleton<PlayerDataManager>.Instance.GetLanguage() == Language.English) {
            Singleton<PlayerDataManager>.Instance.SetLanguage(Language.French);
            languageName.text = Localization.Get("French");
        } else {
            Singleton<PlayerDataManager>.Instance.SetLanguage(Language.English);
            languageName.text = Localization.Get("English");
        }
        // Called after the new language is stored, so the save-file popup can refresh with the new
        // setting.
        popupChooseSaveFile.LanguageChanged();
    }
}
