/*
 * Runs popups in one of two exclusive modes. In queue mode, Enqueue only stores data;
 * ShowNextInQueue shows the head, and DismissPopup advances until the queue runs dry. In stack
 * mode, ShowPopupOnStack creates and shows a popup at once and hides the one below; DismissPopup
 * reveals it again. Whichever mode is requested first holds until its popups run out and the mode
 * returns to None. A call for the other mode in the meantime is logged and refused. Popups can
 * share one background sprite, and they are animated in and out with DOTween tweens sized from the
 * camera's screen extents.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PopupManager : PersistentSingleton<PopupManager>
{
    // ============================================================
    // Constants
    // ============================================================
    private const float TWEEN_TIME_SECONDS = 0.4f;
    private const float POPUP_DARKNESS_OVERLAY_Z_POSITION = -1f;
    /// <summary>
    /// The popup's z is below the overlay's -1 and the tiled background's -0.5, keeping it in front
    /// of both.
    /// </summary>
    private const float POPUP_Z_POSITION = -2f;
    private const Ease TRANSITION_EASE_TYPE = Ease.OutCubic;
    private const UiTransitionType DEFAULT_TRANSITION_TYPE = UiTransitionType.None;
    /// <summary>
    /// Picks in Awake which of the two created sprites serves as mBackground; when true, the
    /// overlay alpha is not applied.
    /// </summary>
    private static bool USE_TILED_BACKGROUND = false;

    // ============================================================
    // Properties
    // ============================================================
    public int queueLength
    {
        // Counts only data still waiting, because ShowNextInQueue removes each entry before
        // showing it.
        get { return mDataQueue.Count; }
    }

    public bool isPopupShowing
    {
        get { return mActivePopup != null; }
    }

    // ============================================================
    // Variables
    // ============================================================
    tk2dCamera mCamera;
    PopupBase mActivePopup;
    tk2dSlicedSprite mDarknessOverlay;
    tk2dTiledSprite mTiledBackground;
    tk2dBaseSprite mBackground;

    /// <summary>
    /// Pending data in queue mode; index 0 is shown next.
    /// </summary>
    List<PopupDataBase> mDataQueue;
    /// <summary>
    /// Popups in stack mode; the last entry is the top, which is the active popup.
    /// </summary>
    List<PopupBase> mPopupStack;


    enum PopupMode
    {
        None,
        Queue,
        Stack
    }

    PopupMode mPopupMode;

    // ============================================================
    // Event Handlers
    // ============================================================
    private event EventManager.VoidDelegate
        mOnQueueEmptied;

    // ============================================================
    // Functions
    // ============================================================
    public override void Awake()
    {
        // Must run first, because both Create methods size their sprites from
        // mCamera.ScreenExtents.
        LocateObjects();

        mDataQueue = new List<PopupDataBase>();
        mPopupStack = new List<PopupBase>();

        mPopupMode = PopupMode.None;

        // Both sprites are created and left inactive; only the one chosen below is used.
        CreateDarknessOverlay();
        CreateTiledBackground();

        if (USE_TILED_BACKGROUND)
        {
            mBackground = mTiledBackground;
        }
        else
        {
            mBackground = mDarknessOverlay;
        }
    }

    protected virtual void LocateObjects()
    {
        mCamera = tk2dCamera.Instance;
        if (mCamera == null)
            Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
    }

    private void CreateDarknessOverlay()
    {
        GameObject prefab = Resources.Load("PopupDarknessOverlay") as GameObject;
        GameObject clone = Instantiate(prefab) as GameObject;

        mDarknessOverlay = clone.GetComponent<tk2dSlicedSprite>();
        // The sprite is 4 units wider and taller than the screen and placed at (-2, -2), so it
        // runs 2 units past each edge: on a 1024x768 screen it is 1028x772 and spans -2 to 1026 by
        // -2 to 770.
        mDarknessOverlay.dimensions = new Vector2(mCamera.ScreenExtents.width + 4.0f, mCamera.ScreenExtents.height + 4.0f);
        mDarknessOverlay.SortingOrder = -5;
        mDarknessOverlay.transform.position = new Vector3(-2f, -2f, POPUP_DARKNESS_OVERLAY_Z_POSITION);
        mDarknessOverlay.gameObject.SetActive(false);
    }

    private void CreateTiledBackground()
    {
        GameObject prefab = Resources.Load("PopupTiledBackground") as GameObject;
        GameObject clone = Instantiate(prefab) as GameObject;

        mTiledBackground = clone.GetComponent<tk2dTiledSprite>();
        mTiledBackground.dimensions = new Vector2(mCamera.ScreenExtents.width + 4.0f, mCamera.ScreenExtents.height + 4.0f);
        mTiledBackground.SortingOrder = -5;
        mTiledBackground.transform.position = new Vector3(-2f, -2f, -0.5f);
        mTiledBackground.gameObject.SetActive(false);
    }

    public void Enqueue(PopupDataBase popupData, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.9f, bool addToFront = false)
    {
        // Stack mode refuses queued data. The data is dropped after the error is logged.
        if (mPopupMode == PopupMode.Stack)
        {
            Debug.LogError("PopupManager.Enqueue popup of type {0} but currently set to Stack mode", popupData.GetType().Name);
            return;
        }

        mPopupMode = PopupMode.Queue;

        // The overlay settings are stored on the data, because the popup is only built later by
        // ShowNextInQueue.
        popupData.ShowDarknessOverlay = showDarknessOverlay;
        popupData.DarknessOverlayAlpha = darknessOverlayAlpha;

        // addToFront makes this entry the next one shown, ahead of earlier entries. It does not
        // interrupt the popup already showing.
        if (addToFront)
        {
            mDataQueue.Insert(0, popupData);
        }
        else
        {
            mDataQueue.Add(popupData);
        }
    }

    public T ShowPopupOnStack<T>(PopupDataBase popupData, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.9f) where T : PopupBase
    {
        // In queue mode the call returns null, so callers must handle a null popup.
        if (mPopupMode == PopupMode.Queue)
        {
            Debug.LogError("PopupManager.ShowPopup popup of type {0} but currently set to Queue mode", popupData.GetType().Name);
            return null;
        }

        mPopupMode = PopupMode.Stack;

        T popup = GuiBase.Create<T>(popupData);
        ShowPopup(popup, showDarknessOverlay, darknessOverlayAlpha);

        return popup;
    }

    void ShowPopup(PopupBase popup, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.9f)
    {
        // ShowPopup shows nothing in None mode. Both callers set a mode before calling it.
        if (mPopupMode == PopupMode.Stack)
        {
            mPopupStack.Add(popup);

            if (mActivePopup != null)
            {
                // The previous popup is only deactivated, not destroyed, so DismissPopup can
                // reactivate it.
                mActivePopup.SetActive(false);
            }
        }
        else if (mPopupMode == PopupMode.Queue)
        {
            if (mActivePopup)
            {
                // Interrupt the current popup on the queue
                Destroy(mActivePopup.gameObject);
                mActivePopup = null;
            }
        }
        else
        {
            return;
        }

        // The background is only switched on here. In stack mode it stays on until the stack
        // empties; in queue mode DismissPopup hides it.
        if (showDarknessOverlay)
        {
            // Alpha is set only on the darkness overlay; the tiled background keeps its own color.
            if(!USE_TILED_BACKGROUND)
                 mBackground.color = new Color(mBackground.color.r, mBackground.color.g, mBackground.color.b, darknessOverlayAlpha);
            mBackground.gameObject.SetActive(true);
        }

        mActivePopup = popup;
        IntroTransition(popup);
    }

    public void DismissPopup()
    {
        if (mPopupMode == PopupMode.Stack)
        {
            if (mActivePopup != null)
            {
                // Pops the top entry, which is the active popup, then animates it out while the
                // popup below becomes active.
                mPopupStack.RemoveAt(mPopupStack.Count - 1);

                OutroTransition(mActivePopup);

                if (mPopupStack.Count > 0)
                {
                    mActivePopup = mPopupStack[mPopupStack.Count - 1];
                    mActivePopup.SetActive(true);
                }
                else
                {
                    // This branch runs only after the last stacked popup is dismissed: it raises
                    // the event, hides the background and frees the mode.
                    EventManager.TriggerLastPopupDismissed();
   
                    if (mBackground.gameObject.activeInHierarchy)
                    {
                        mBackground.gameObject.SetActive(false);
                    }

                    mPopupMode = PopupMode.None;
                }
            }
        }
        else if (mPopupMode == PopupMode.Queue)
        {
            // The background is hidden before the next popup. ShowPopup turns it back on if that
            // data asks for it.
            if (mBackground.gameObject.activeInHierarchy)
            {
                mBackground.gameObject.SetActive(false);
            }

            if (mActivePopup != null)
            {
                OutroTransition(mActivePopup);
                mActivePopup = null;
            }

            // With an empty queue, this call resets the mode to None and raises the queue-emptied
            // event.
            ShowNextInQueue();
        }
    }

    UiTransitionType GetTransitionType(PopupBase popup)
    {
        // UseDefault resolves to None; any other value is used as stored.
        if (popup.popupData.transitionType == UiTransitionType.UseDefault)
        {
            return UiTransitionType.None;
        }
            return popup.popupData.transitionType;
    }

    void IntroTransition(PopupBase popup)
    {
        // These values center the popup. On a 1024x768 screen with a 600x400 popup, x = (1024 -
        // 600) * 0.5 = 212 and y = 768 - (768 - 400) * 0.5 = 584, which leaves 184 above and 184
        // below the popup's 400 height.
        float popup_x = (mCamera.ScreenExtents.width - popup.popupWidth) * 0.5f;
        float popup_y = mCamera.ScreenExtents.height - (mCamera.ScreenExtents.height - popup.popupHeight) * 0.5f;

        switch (GetTransitionType(popup))
        {
            case UiTransitionType.None:
                {
                    popup.transform.position = new Vector3(popup_x, popup_y, POPUP_Z_POSITION);
                }
                break;

            case UiTransitionType.SlideRightToLeft:
                {
                    // The popup starts one screen width to the right and tweens its x to the
                    // centered value over 0.4 seconds.
                    popup.transform.position = new Vector3(popup_x + mCamera.ScreenExtents.width, popup_y, POPUP_Z_POSITION);

                    popup.transform.DOMoveX(popup_x, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE);
                }
                break;

            case UiTransitionType.SlideLeftToRight:
                {
                    popup.transform.position = new Vector3(popup_x - mCamera.ScreenExtents.width, popup_y, POPUP_Z_POSITION);

                    popup.transform.DOMoveX(popup_x, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE);
                }
                break;

            case UiTransitionType.Grow:
                {
                    // Grow starts the popup offset half a screen right and down at near-zero
                    // scale. The scale and move tweens then run in parallel to full size at the
                    // centered spot.
                    popup.transform.position = new Vector3(popup_x + mCamera.ScreenExtents.width * 0.5f, popup_y - mCamera.ScreenExtents.height * 0.5f, POPUP_Z_POSITION);
                    popup.transform.localScale = new Vector3(0.001f, 0.001f, 1.0f);

                    popup.transform.DOScale(Vector3.one, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE);

                    popup.transform.DOMove(new Vector3(popup_x, popup_y, POPUP_Z_POSITION), TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE);
                }
                break;
        }
    }

    /// <summary>
    /// With no transition the popup is destroyed at once. Otherwise it is destroyed only when its
    /// tween completes, so it still exists during the animation.
    /// </summary>
    void OutroTransition(PopupBase popup)
    {
        float popup_x = (mCamera.ScreenExtents.width - popup.popupWidth) * 0.5f;
        float popup_y = mCamera.ScreenExtents.height - (mCamera.ScreenExtents.height - popup.popupHeight) * 0.5f;

        switch (GetTransitionType(popup))
        {
            case UiTransitionType.None:
                {
                    DestroyPopup(popup);
                }
                break;

            case UiTransitionType.SlideRightToLeft:
                {
                    // Slides the popup to x = -width, past the left edge, before destroying it.
                    popup.transform.DOMoveX(-mCamera.ScreenExtents.width, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE)
                        .OnComplete(() => { DestroyPopup(popup); });
                }
                break;

            case UiTransitionType.SlideLeftToRight:
                {
                    popup.transform.DOMoveX(mCamera.ScreenExtents.width, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE)
                        .OnComplete(() => { DestroyPopup(popup); });
                }
                break;

            case UiTransitionType.Grow:
                {
                    Vector3 finalScale = new Vector3(0.001f, 0.001f, 1.0f);
                    Vector3 finalPosition = new Vector3(popup_x + mCamera.ScreenExtents.width * 0.5f, popup_y - mCamera.ScreenExtents.height * 0.5f, POPUP_Z_POSITION);

                    // Only the scale tween destroys the popup; the move tween runs for the same
                    // 0.4 seconds alongside it.
                    popup.transform.DOScale(finalScale, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE)
                        .OnComplete(() => { DestroyPopup(popup); });

                    popup.transform.DOMove(finalPosition, TWEEN_TIME_SECONDS)
                        .SetEase(TRANSITION_EASE_TYPE);
                }
                break;
        }
    }

    void DestroyPopup(PopupBase popup)
    {
        Destroy(popup.gameObject);
    }

    public void ShowNextInQueue()
    {
        if (mDataQueue.Count > 0)
        {
            PopupDataBase popupData = mDataQueue[0];
            // The entry is removed before the popup is built, so queueLength no longer counts it.
            mDataQueue.RemoveAt(0);

            PopupBase popup = GuiBase.Create<PopupBase>(popupData);

            ShowPopup(popup, popupData.ShowDarknessOverlay, popupData.DarknessOverlayAlpha);
        }
        else
        {
            // With nothing left, queue mode ends, so ShowPopupOnStack is accepted again.
            mPopupMode = PopupMode.None;
            if (mOnQueueEmptied != null)
                mOnQueueEmptied();
        }
    }

    /// <summary>
    /// Has no body: all popup motion comes from the DOTween tweens started in the transitions.
    /// </summary>
    void Update()
    {
    }

    void SaveFileSelected()
    {
    }

    void CloseButtonClicked()
    {
    }
}
