/*
 * Message notification that resizes its layout to fit its text. Width is the message width plus 10
 * plus the icon width, and height is the message height plus 10 plus the name height. The layout
 * grows from its minimum corner, then CalculateSize refreshes Width and Height for the manager's
 * placement.
 */
using UnityEngine;

public class TextMessageAutoSizeNotification : Notification
{
	public tk2dSprite icon;
	public tk2dTextMesh descriptionLabel;
	public tk2dTextMesh characterLabel;

	private const float SIDE_GAP = 5.0f;

	public void SetMessage(string characterName, string messageText)
	{
		messageText = messageText.Replace(@"\n", "\n");
		characterLabel.text = characterName.ToUpper();
		descriptionLabel.text = messageText;

		Vector3 descriptionBounds = descriptionLabel.GetEstimatedMeshBoundsForString(messageText).size;
		float totalWidth = descriptionBounds.x + 10 + icon.GetWidth();
		float totalHeight = descriptionBounds.y + 10 + characterLabel.GetEstimatedMeshBoundsForString(characterName).size.y;

		Vector3 minBounds = layout.GetMinBounds();
		Vector3 maxBounds = layout.GetMaxBounds();
		layout.SetBounds(minBounds, new Vector3(minBounds.x + totalWidth, minBounds.y + totalHeight, maxBounds.z));
		CalculateSize();
	}
}
