/*
 * Tappable message notification whose tap sprite blinks between white and cyan every half second
 * while it is enabled. A 0.5 second tween on a dummy value, unaffected by time scale, calls
 * SwitchSprite when it completes; SwitchSprite flips the colour and restarts the same tween. Taps
 * go to the base click handler, which hides the current notification.
 */
using UnityEngine;
using DG.Tweening;

public class TextMessageNotification : Notification
{
	public tk2dUIItem item;
	public tk2dSprite icon;
	public tk2dTextMesh descriptionLabel;
	public tk2dTextMesh characterLabel;
	public tk2dSprite tapSprite;
	public Tweener mSpriteSwitcherTween;

	private float curDelayTime = 0.0f;
	private bool spriteOn = true;

	public void SetMessage(string characterName, string messageText)
	{
		characterLabel.text = characterName.ToUpper();
		descriptionLabel.text = messageText;
	}

	public void OnEnable()
	{
        if (item == null)
        {
            item = GetComponentInChildren<tk2dUIItem>();
        }

		item.OnClick += handleClicked;

		mSpriteSwitcherTween = DOTween.To(() => curDelayTime, x => curDelayTime = x, 1, 0.5f).SetUpdate (true).OnComplete (SwitchSprite).Play ();
	}

	public void OnDisable()
	{
		item.OnClick -= handleClicked;

		mSpriteSwitcherTween.Kill (false);
		mSpriteSwitcherTween = null;
	}

	private void SwitchSprite()
	{
		spriteOn = !spriteOn;

		if (spriteOn) {
			tapSprite.SetColor(Color.white);
		} else {
			tapSprite.SetColor(Color.cyan);
		}


		mSpriteSwitcherTween.Restart ();
	}
}
