/*
 * Tutorial message notification that plays a text-message sound each time it is enabled and, when
 * clickDismissable is set, lets Dismiss hide the current notification.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class TutorialNotification : Notification
{
	public tk2dSprite icon;
	public tk2dTextMesh descriptionLabel;
	public tk2dTextMesh characterLabel;

	public bool clickDismissable;

	public void SetMessage(string characterName, string messageText)
	{
		characterLabel.text = characterName.ToUpper();
		descriptionLabel.text = messageText;
	}

	private void OnEnable()
	{
		SoundEffect.Play("ui_text_message");
	}

	private void Dismiss()
	{
		if (clickDismissable)
		{
			Singleton<NotificationManager>.Instance.HideCurrentNotification();
		}
	}
}
