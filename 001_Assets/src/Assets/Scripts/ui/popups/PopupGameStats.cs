/*
 * Shows the player's stats in a scrollable list. SetData saves player data, fills names and values
 * from PlayerDataManager, sizes the collider to the background and works out the scroll bounds.
 * Closing runs the caller's callback, then dismisses.
 */
using UnityEngine;

public class PopupGameStats : PopupBase 
{
	public tk2dUIItem buttonClose;
	public tk2dSlicedSprite bgSprite;
	public tk2dTextMesh headingLabel;
	public tk2dTextMesh statNamesLabel;
	public tk2dTextMesh statValuesLabel;
	public tk2dUIScrollableArea scrollableArea;
	public BoxCollider boxCollider;

	private event EventManager.VoidDelegate mOnButtonCloseClicked;
	
	private float mListItemHeight;
	private float mMaxScrollPosition;
	

	void OnEnable( )
    {
        buttonClose.OnClick 	+= ButtonCloseClicked;
    }
	
	void OnDisable( )
    {
        buttonClose.OnClick 	-= ButtonCloseClicked;
    }

	protected virtual void Start()
	{
	}
	
	public override void SetData(IGuiData dialogData)
	{
		base.SetData(dialogData);

		Singleton<PlayerDataManager>.Instance.SaveData();
		
		PopupDataGameStats popupData = dialogData as PopupDataGameStats;
	
		headingLabel.text = Localization.Get("PopupGameStatsTitle");
		// Turns literal backslash-n sequences into real line breaks.
		statNamesLabel.text = Singleton<PlayerDataManager>.Instance.StatNames(false).Replace("\\n", "\n");
		statValuesLabel.text = Singleton<PlayerDataManager>.Instance.StatValues(false).Replace("\\n", "\n");

		// The caller's close callback; it may be null, which ButtonCloseClicked checks.
		mOnButtonCloseClicked = popupData.buttonCloseClicked;

		boxCollider.size = new Vector3(bgSprite.dimensions.x, bgSprite.dimensions.y, 0.1f);
		boxCollider.center = new Vector3(0.0f, 0.0f, 0.0f);

		CalculateScrollBounds();
	}

	void CalculateScrollBounds()
	{
		Bounds estimatedTextBounds = statNamesLabel.GetEstimatedMeshBoundsForString(statNamesLabel.text);

		// Content height is the estimated text height plus 20. With text 300 tall and a background
		// 200 tall, content is 320 and mMaxScrollPosition is 120.
		scrollableArea.ContentLength = estimatedTextBounds.size.y + 20; // 20 is ad hoc padding
		scrollableArea.VisibleAreaLength = bgSprite.dimensions.y;

		mMaxScrollPosition = scrollableArea.ContentLength - scrollableArea.VisibleAreaLength;
	}
	
	
	void ButtonCloseClicked()
	{
		if (mOnButtonCloseClicked != null)
		{
			mOnButtonCloseClicked();
		}

		Singleton<PopupManager>.Instance.DismissPopup();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Cleared after base.OnDestroy so the popup holds no caller callback.
		mOnButtonCloseClicked = null;
	}
}
