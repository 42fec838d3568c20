/*
 * Shows a story card with a localized title, a colour-aware description and a named sprite.
 * Clicking Continue runs the completion callback from the popup data.
 */
using UnityEngine;
using System;

public class PopupStoryInfo : PopupBase
{
	public tk2dUIItem buttonContinue;
	public tk2dTextMesh descLabel;
	public tk2dTextMesh titleLabel;
	public tk2dSprite storySprite;

	private System.Action mButtonContinueClicked;

	private void OnEnable()
	{
		buttonContinue.OnClick += ButtonContinueClicked;
	}

	private void OnDisable()
	{
		buttonContinue.OnClick -= ButtonContinueClicked;
	}

	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);

		PopupDataStoryInfo popupData = dialogData as PopupDataStoryInfo;
		titleLabel.text = Localization.Get(popupData.titleLocToken);
		ColoredText coloredText = new ColoredText(Localization.Get(popupData.descLocToken));
		// Inline styling is turned on only when ColoredText reports that it coloured the text.
		descLabel.inlineStyling = coloredText.textWasColored;
		descLabel.text = coloredText.finalText;
		storySprite.SetSprite(popupData.imageSpriteName);
		mButtonContinueClicked = popupData.completeCallback;
	}

	private void ButtonContinueClicked()
	{
		// The callback runs before the popup is dismissed; with no callback the button only
		// dismisses.
		if (mButtonContinueClicked != null)
		{
			mButtonContinueClicked();
		}
		Singleton<PopupManager>.Instance.DismissPopup();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
