/*
 * Shows a popup with a localized title and a message built from the data's calibrated help text,
 * and hooks its close button only while the popup is enabled. SetData also saves player data.
 * Closing unpauses the match, runs the caller's callback, then asks PopupManager to dismiss the
 * active popup.
 */
using UnityEngine;

public class PopupAROutOfRange : PopupBase
{

    public tk2dUIItem buttonClose;
    public tk2dTextMesh headingLabel, messageLabel;

    void OnEnable()
    {
        buttonClose.OnClick += ButtonCloseClicked;
    }

    void OnDisable()
    {
        buttonClose.OnClick -= ButtonCloseClicked;
    }
        
    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);

        Singleton<PlayerDataManager>.Instance.SaveData();

        PopupDataAROutOfRange castedData = dialogData as PopupDataAROutOfRange;
        headingLabel.text = Localization.Get("PopupAROutOfRangeTitle");
        ColoredText helpMessage = new ColoredText(castedData.CalibratedHelpText);
        messageLabel.text = string.Empty;
        messageLabel.inlineStyling = true;
        messageLabel.text = helpMessage.finalText;

       
        // The callback from the data runs on close, after the match is unpaused and before the
        // popup is dismissed.
        mOnButtonCloseClicked = castedData.buttonCloseClicked;
    }

    private event EventManager.VoidDelegate
        mOnButtonCloseClicked;

    void ButtonCloseClicked()
    {
        Match.TriggerMatchUnpaused();

        if (mOnButtonCloseClicked != null)
            mOnButtonCloseClicked();

        PopupManager.Instance.DismissPopup();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Dropping the callback stops the destroyed popup from keeping a reference to the caller's
        // delegate.
        mOnButtonCloseClicked = null;
    }
}
