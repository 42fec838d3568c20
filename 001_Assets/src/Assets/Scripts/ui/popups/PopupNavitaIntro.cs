/*
 * Introduces a navita by name and styled description, pausing the match while open. Continue
 * dismisses the popup, unpauses and tweens the camera to the maximum match height over 0.3 s.
 */
using UnityEngine;

public class PopupNavitaIntro : PopupBase 
{
	public tk2dUIItem buttonContinue;
	public tk2dTextMesh detailsText;
	public tk2dTextMesh titleText;
	public tk2dTextMesh buttonContinueText;

	void OnEnable( )
    {
        buttonContinue.OnClick 			+= ButtonContinueClicked;
    }
	
	void OnDisable( )
    {
        buttonContinue.OnClick 			-= ButtonContinueClicked;
    }
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);
		
		PopupDataNavitaIntro popupData 	= dialogData as PopupDataNavitaIntro;

		titleText.text 		= popupData.defNavita.name;

		ColoredText text 	= new ColoredText( popupData.defNavita.description );
		// Inline styling is on so the markup in ColoredText's finalText is rendered rather than
		// shown as text.
		detailsText.inlineStyling = true;
		detailsText.text 	= text.finalText;
		Singleton<Match>.Instance.Pause();
	}

	void ButtonContinueClicked()
	{
		Singleton<PopupManager>.Instance.DismissPopup();
		Singleton<Match>.Instance.Unpause();
		Singleton<DragMap>.Instance.TweenCameraToHeight(Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight, 0.3f);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
