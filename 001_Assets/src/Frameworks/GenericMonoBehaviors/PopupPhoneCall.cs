/*
 * Drives a phone call popup while the call is in progress. OnEnable loads localized strings, hides
 * the close button and starts a once-per-second tick. SetData fills in the caller and resets the
 * clock, Speak shows each dialogue line, and StopCallTimer ends the call and shows the dismiss
 * button. The tick keeps firing after the call ends; only the isTimerRunning flag freezes the
 * clock.
 */
using UnityEngine;

public class PopupPhoneCall : PopupBase
{
	private string PhoneCallTitleText;
	private string PhoneCallButtonCloseText;
	private string PhoneCallButtonDismissText;
	private string PhoneCallEndedText;
	private string PhoneCallIncomingTitleText;

	public AudioClip ClipPhoneCallDisconnect;

	public tk2dTextMesh titleLabel;
	public tk2dBaseSprite characterImage;
	public tk2dTextMesh characterLabel;
	public tk2dTextMesh timerLabel;
	public tk2dTextMesh messageLabel;
	public tk2dTextMesh closeButtonLabel;
	public tk2dUIItem closeButton;

	/// <summary>
	/// Gates both the per-second tick and StopCallTimer, so ending the call a second time has no
	/// further effect.
	/// </summary>
	private bool isTimerRunning = false;
	private int timer;
	
	private EventManager.VoidDelegate OnClose;

	private void OnEnable()
	{
		PhoneCallTitleText = Localization.Get("PhoneCallTitleText");
		PhoneCallButtonCloseText = Localization.Get("PhoneCallButtonCloseText");
		PhoneCallButtonDismissText = Localization.Get("PhoneCallButtonDismissText");
		PhoneCallEndedText = Localization.Get("PhoneCallEndedText");

		closeButtonLabel.text = PhoneCallButtonCloseText;
		closeButton.OnClick += HandleButtonClicked;
		// Stays hidden until StopCallTimer, so the player cannot leave while the call is live.
		closeButton.gameObject.SetActive(false);

        if (ClipPhoneCallDisconnect != null)
        {
            AudioSource.PlayClipAtPoint(ClipPhoneCallDisconnect, Vector3.zero);
        }
        isTimerRunning = true;
        this.CallActionRepeat(incrementCallTimer, 1.0f);
	}

	private void OnDisable()
	{
		closeButton.OnClick -= HandleButtonClicked;
	}

	void incrementCallTimer()
	{
		if(isTimerRunning)
		{
			timer++;
			timerLabel.text = FormatTimer(timer);
		}
	}

	string FormatTimer(int value)
	{
		// Minutes are truncated: 125 seconds gives 2 minutes and 5 seconds, shown as "2:05".
		// Values past an hour keep counting minutes, so 3600 shows "60:00".
		int minutes = (int)((float)value / 60);
		int seconds = value - (minutes * 60);
		
		return string.Format("{0}:{1:00}", minutes, seconds);
	}
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);
		
		// Reset here rather than in OnEnable, so each new set of call data starts its clock at
		// zero.
		timer = 0;

		PopupDataPhoneCall popupData = dialogData as PopupDataPhoneCall;
		characterLabel.text = popupData.characterName;
		timerLabel.text = "0:00";

		OnClose = popupData.onCloseClicked;

		messageLabel.text = "[Message text goes here]";
	}

	public void Speak(DialogueSegment dialogueSegment)
	{
		// A segment with no character name keeps the caller name already on screen.
		if(!string.IsNullOrEmpty(dialogueSegment.Character))
		{
			characterLabel.text = dialogueSegment.Character;
		}
		messageLabel.text = dialogueSegment.Line;
	}

	public void StopCallTimer()
	{
		if(isTimerRunning)
		{
			isTimerRunning = false;
			messageLabel.text = PhoneCallEndedText;
			closeButtonLabel.text = PhoneCallButtonDismissText;
			closeButton.gameObject.SetActive(true);
			if(ClipPhoneCallDisconnect != null)
			{
				AudioSource.PlayClipAtPoint(ClipPhoneCallDisconnect, Vector3.zero);
			}
		}
	}

	public void HandleButtonClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
		// The narrative sequence is completed only when a close callback was supplied, and that
		// happens before the callback runs.
		if(OnClose != null)
		{
			Singleton<NarrativeManager>.Instance.CompleteCurrentSequence();
			OnClose();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
