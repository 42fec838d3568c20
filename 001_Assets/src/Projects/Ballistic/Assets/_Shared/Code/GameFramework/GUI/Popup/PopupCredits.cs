/*
 * Shows scrolling credits text with a close button. SetData sizes the scroll collider from the
 * popup's dimensions and sets the scroll length from the measured height of the text.
 */
using DG.Tweening;
using UnityEngine;

public class PopupCredits : PopupBase
{
    public tk2dUIItem closeButton;

    public tk2dTextMesh creditsLabel;

    public tk2dUIScrollableArea scrollableArea;

    public BoxCollider boxCollider;
    float mListItemHeight;

    float mMaxScrollPosition;

    public override void SetData(IGuiData popupData)
    {
        base.SetData(popupData);

        float colliderWidthInset = 60f;
        // The collider is 60 units narrower than the popup, for example 540 for a 600-wide popup,
        // and as tall as the popup.
        boxCollider.size = new Vector3(popupWidth - colliderWidthInset, popupHeight, 0.1f);
        boxCollider.center = new Vector3(0f, 0f, 0f);

        CalculateScrollBounds();
    }

    void OnEnable()
    {
        closeButton.OnClick += CloseClicked;
    }

    void OnDisable()
    {
        closeButton.OnClick -= CloseClicked;
    }

    void CalculateScrollBounds()
    {
        Bounds creditsBounds = creditsLabel.GetEstimatedMeshBoundsForString(creditsLabel.text);

        // Adds 20 units of padding to the measured text height. The visible length is the popup
        // height.
        scrollableArea.ContentLength = creditsBounds.size.y + 20f;
        scrollableArea.VisibleAreaLength = popupHeight;
        mMaxScrollPosition = scrollableArea.ContentLength - scrollableArea.VisibleAreaLength;
    }

    void CloseClicked()
    {
        Singleton<PopupManager>.Instance.DismissPopup();
    }
}
