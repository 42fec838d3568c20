/*
 * Provides SaveSlotInfo, a plain holder of what a save slot displays, and a base popup that adds a
 * full-screen click shield and a pulsing "click to continue" label. A subclass calls
 * SetUpClickToContinue. Clicks on the shield are ignored until the label appears, either at once
 * or after the given delay, and only then is the supplied action run. Both created objects are
 * instantiated separately, so OnDestroy removes them, unsubscribes from the shield and kills the
 * endless tween.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class SaveSlotInfo
{
    //info needed for the save file slot to create itself

    public int playTime;
    public int nanos;
    public string tagName;
    public string missionString;

    public SaveSlotInfo(int playTime, int nanos, string tagName, string missionString)
    {
        this.playTime = playTime;
        this.nanos = nanos;
        this.tagName = tagName;
        this.missionString = missionString;
    }
}

//Please extend me
public class PopupClickToContinueBase : PopupBase
{
    tk2dSlicedSprite mClickShield;
    tk2dUIItem mClickShieldUiItem;

    tk2dTextMesh mClickToContinueLabel;

    Tween mContinueLabelTween;

    System.Action mOnClickShieldClicked;

    bool mAllowClicks;

    /// <summary>
    /// onClickShieldClicked may be null. Clicks are then accepted but do nothing.
    /// </summary>
    protected void SetUpClickToContinue(System.Action onClickShieldClicked = null, float delayBeforeAllowingClicks = 0f)
    {
        mOnClickShieldClicked = onClickShieldClicked;

        CreateClickShield();
        mClickShieldUiItem.OnClick += ClickShieldClicked;

        CreateClickToContinueLabel();

        // With a positive delay, the label stays hidden and mAllowClicks stays false until
        // ShowClickToContinueLabel runs.
        if (delayBeforeAllowingClicks > 0f)
        {
            mClickToContinueLabel.gameObject.SetActive(false);
            this.CallActionDelayed(ShowClickToContinueLabel, delayBeforeAllowingClicks);
        }
        else
        {
            ShowClickToContinueLabel();    
        }
    }

    void CreateClickShield()
    {
        GameObject prefab = Resources.Load("PopupDarknessOverlay") as GameObject;
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        mClickShield = go.GetComponent<tk2dSlicedSprite>();
        // The shield is transparent, 4 units larger than the screen extents in each dimension,
        // placed at z -5 and sorted at 10, below the label's 20.
        mClickShield.dimensions = new Vector2(mCamera.ScreenExtents.width + 4f, mCamera.ScreenExtents.height + 4f);
        mClickShield.SortingOrder = 10;
        mClickShield.color = Color.clear;
        mClickShield.transform.position = new Vector3(-2f, -2f, -5f);

        mClickShieldUiItem = mClickShield.GetComponent<tk2dUIItem>();
    }

    void CreateClickToContinueLabel()
    {
        GameObject prefab = Resources.Load("PopupClickToContinueLabel") as GameObject;
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        mClickToContinueLabel = go.GetComponent<tk2dTextMesh>();
        mClickToContinueLabel.SortingOrder = 20;

        Bounds adjustedBounds = mClickToContinueLabel.GetEstimatedMeshBoundsForString(mClickToContinueLabel.text);
        adjustedBounds.center = mClickToContinueLabel.transform.position + Vector3.Scale(adjustedBounds.center, mClickToContinueLabel.transform.lossyScale);
        adjustedBounds.size = Vector3.Scale(adjustedBounds.size, mClickToContinueLabel.transform.lossyScale);

        // Places the label at the horizontal center of the screen, 20 units up.
        mClickToContinueLabel.transform.position = new Vector3(mCamera.ScreenExtents.width / 2f, 20f, 0f);
    }

    void ClickShieldClicked()
    {
        if (!mAllowClicks)
        {
            return;
        }

        if (mOnClickShieldClicked != null)
        {
            mOnClickShieldClicked();
        }
    }

    void ShowClickToContinueLabel()
    {
        mClickToContinueLabel.gameObject.SetActive(true);
        // Fades the label's alpha to 0.3 over 1 s and back, looping forever (-1 loops). OnDestroy
        // must kill this tween.
        mContinueLabelTween = DOTween.ToAlpha(() => mClickToContinueLabel.color, (x) => {mClickToContinueLabel.color = x;}, 0.3f, 1f).SetEase(Ease.InQuad).SetLoops(-1, LoopType.Yoyo);

        // Clicks are accepted only from this point.
        mAllowClicks = true;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        mOnClickShieldClicked = null;

        // The shield and the label are not destroyed with the popup automatically, so they are
        // destroyed here explicitly.
        if (mClickShield != null)
        {
            Destroy(mClickShield.gameObject);
        }
        if (mClickToContinueLabel != null)
        {
            Destroy(mClickToContinueLabel.gameObject);
        }
        if (mClickShieldUiItem != null)
        {
            mClickShieldUiItem.OnClick -= ClickShieldClicked;
        }

        if (mContinueLabelTween != null)
        {
            mContinueLabelTween.Kill();
        }
    }
}
