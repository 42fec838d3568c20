using UnityEngine;

/// <summary>
///   Generic pop up messages that shows an OK button and some text
/// </summary>
public class PopupDataShowTextInfo : PopupDataBase
{
    public string message;

    public bool centerText;

    public bool allowClickToContinue;

    public bool showExitGameButton;

    /// <summary>
    /// showQuitGameButton fills showExitGameButton. By default, text is not centered,
    /// click-to-continue is on, and the quit button is off.
    /// </summary>
    public PopupDataShowTextInfo(string message, bool centerText = false, bool allowClickToContinue = true, bool showQuitGameButton = false)
    {
        this.prefabName = "PopupShowTextInfo";
        this.message = message;
        this.centerText = centerText;
        this.allowClickToContinue = allowClickToContinue;
        this.showExitGameButton = showQuitGameButton;
    }
}
