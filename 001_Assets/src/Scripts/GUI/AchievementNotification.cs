/*
 * Fills an achievement notification's icon and description from an achievement definition;
 * clicking it asks the notification manager to hide the current notification.
 */
using UnityEngine;

public class AchievementNotification : Notification
{
	public tk2dSprite icon;
	public tk2dTextMesh descriptionLabel;

	public void SetAchievementDef(DefAchievement achievementDef)
	{
		icon.SetSprite(achievementDef.iconSpriteName);
		descriptionLabel.text = achievementDef.description;
	}

	private void AchievementClicked()
	{
		Singleton<NotificationManager>.Instance.HideCurrentNotification();
	}
}
