/*
 * Shows a message popup. The popup data decides whether the exit button is shown and whether a
 * click anywhere, through the base class's click shield, dismisses the popup.
 */
using UnityEngine;

public class PopupShowTextInfo : PopupClickToContinueBase
{
	public tk2dTextMesh mainTextLabel;
	public tk2dUIItem exitGameButton;

	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);

		PopupDataShowTextInfo popupData = dialogData as PopupDataShowTextInfo;
		mainTextLabel.text = popupData.message;

		// Both branches set the button's state, so a reused popup also hides a button that was
		// shown earlier.
		if(popupData.showExitGameButton)
		{
			exitGameButton.gameObject.SetActive(true);
		}
		else
		{
			exitGameButton.gameObject.SetActive(false);
		}

		if (popupData.allowClickToContinue)
		{
			SetUpClickToContinue(OnClickShieldClicked);
		}
	}

	private void OnClickShieldClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	private void ButtonQuitGameClicked()
	{
		// The quit request comes before dismissal, so the popup still closes on platforms where
		// the request does nothing.
		Application.Quit();
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
