/*
 * Dialog asking the player to rate the app: Yes opens the rate URL from Constants and closes, No
 * only closes.
 */
using UnityEngine;


public class DialogRateGame : DialogBase
{
    public tk2dUIItem buttonYes;
    public tk2dUIItem buttonNo;
    public tk2dTextMesh dialogTextMesh;

    private void OnEnable()
    {
        buttonYes.OnClick += ButtonYesClicked;
        buttonNo.OnClick += ButtonNotNowClicked;
    }

    private void OnDisable()
    {
        buttonYes.OnClick -= ButtonYesClicked;
        buttonNo.OnClick -= ButtonNotNowClicked;
    }

    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        
    }

    void ButtonYesClicked()
    {
        Application.OpenURL(Constants.APP_RATE_URL_GOOGLEPLAY);
           ModalDialogManager.Instance.CloseDialog();
    }

    void ButtonNotNowClicked()
    {
        ModalDialogManager.Instance.CloseDialog();
    }

    /// <summary>
    /// The shown flag is set whenever the dialog is destroyed, so either button, or any other
    /// teardown, marks it as shown.
    /// </summary>
    protected override void OnDestroy()
    {        
        base.OnDestroy();
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.APP_RATE_DIALOG_SHOWN);
    }
}
