/*
 * Shows an incoming call with the caller's name and an accept button. While the popup is enabled
 * and a clip is assigned, the ringing clip replays every ringDelay seconds. Accepting dismisses
 * the popup and then calls the callback taken from the popup data.
 */
using UnityEngine;

public class PopupPhoneCallIncoming : PopupBase
{
	const float ringDelay = 5.0f; // Seconds between ringing sounds.
	
	private string PhoneCallButtonAcceptText;
	private string PhoneCallIncomingTitleText;
	public AudioClip ClipPhoneCallRinging;
	
	public tk2dTextMesh titleLabel;
	public tk2dBaseSprite characterImage;
	public tk2dTextMesh characterLabel;
	public tk2dTextMesh closeButtonLabel;
	public tk2dUIItem closeButton;

	
	private EventManager.VoidDelegate OnClose;

	private void OnEnable()
	{
		PhoneCallButtonAcceptText = Localization.Get("PhoneCallButtonAcceptText");
		PhoneCallIncomingTitleText = Localization.Get("PhoneCallIncomingTitleText");

		titleLabel.text = PhoneCallIncomingTitleText;
		closeButtonLabel.text = PhoneCallButtonAcceptText;
		closeButton.OnClick += HandleButtonClicked;
		// The repeat is scheduled only when a clip exists, so ringing never plays a null clip.
		if (ClipPhoneCallRinging != null)
		{
			this.CallActionRepeat(ringing, ringDelay);
		}
	}
	
	void ringing()
	{
		AudioSource.PlayClipAtPoint(ClipPhoneCallRinging, Vector3.zero); //Supposed to be looping, but looping wasn't playing.
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleButtonClicked;
	}
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);
		
		PopupDataPhoneCallIncoming popupData = dialogData as PopupDataPhoneCallIncoming;

		OnClose = popupData.onCloseClicked;
		
		characterLabel.text = popupData.characterName;
	}
	
	public void HandleButtonClicked()
	{
		// Dismisses before running the callback stored in SetData; with a null callback the click
		// only closes the popup.
		Singleton<PopupManager>.Instance.DismissPopup();
		if(OnClose != null)
		{
			OnClose();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
