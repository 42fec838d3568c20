/*
 * Tracks one modal dialog at a time as a component reference, together with a shared full-screen
 * darkness overlay. ShowDialog<T> creates the dialog through GuiBase.Create, optionally shows the
 * overlay at a given alpha, records the dialog, plays its intro transition and a sound.
 * CloseDialog hides the overlay and destroys the dialog at once. Awake must find the tk2dCamera
 * before it builds the overlay, because the overlay size and every dialog position come from the
 * camera's screen extents. The static helpers wrap the common dialog data types and always request
 * the overlay.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class ModalDialogManager : PersistentSingleton<ModalDialogManager>
{
    const float TWEEN_TIME_SECONDS = 0.3f;
    /// <summary>
    /// The overlay z is -3 and dialogs use -4; CloseDialog restores this overlay value after any
    /// override.
    /// </summary>
    const float DIALOG_DARKNESS_OVERLAY_Z_POSITION = -3f;
    const float DIALOG_Z_POSITION = -4;
    const Ease TRANSITION_EASE_TYPE = Ease.InOutSine;
    /// <summary>
    /// Transition used when the data asks for UseDefault.
    /// </summary>
    const UiTransitionType DEFAULT_TRANSITION_TYPE = UiTransitionType.Grow;
    const bool USE_OUTRO_TRANSITIONS = false;

    tk2dCamera mCamera;
    tk2dSlicedSprite mDarknessOverlay;
    DialogBase mDialogComponent;
    /// <summary>
    /// Name passed by the caller, used only in the error logged when a dialog is shown while
    /// another is still registered.
    /// </summary>
    string mActiveDialogFriendlyName;

    /// <summary>
    /// Reads through mDialogComponent, so a dialog must be showing (see dialogIsShowing).
    /// </summary>
    public DialogDataBase dialogData { get { return mDialogComponent.dialogData; } }

    public override void Awake()
    {
        // LocateObjects runs first because CreateDarknessOverlay sizes the overlay from mCamera.
        LocateObjects();

        CreateDarknessOverlay();
    }

    public void ShowBlackOverlay()
    {
        // Color.black has alpha 1, so the overlay becomes fully opaque.
        mDarknessOverlay.color = Color.black;

        mDarknessOverlay.gameObject.SetActive(true);
    }

    public void HideOverlay()
    {
        mDarknessOverlay.gameObject.SetActive(false);
    }

    void CreateDarknessOverlay()
    {
        GameObject dialogDarknessOverlayPrefab = Resources.Load("DialogDarknessOverlay") as GameObject;
        GameObject overlayGO = Instantiate(dialogDarknessOverlayPrefab) as GameObject;
        mDarknessOverlay = overlayGO.GetComponent<tk2dSlicedSprite>();

        // Sized 4 units wider and taller than the screen and moved to (-2, -2). With a 1024x768
        // extent it is 1028x772 and, if anchored at its lower-left corner, overhangs each edge by
        // 2.
        mDarknessOverlay.dimensions = new Vector2(mCamera.ScreenExtents.width + 4, mCamera.ScreenExtents.height + 4);
        mDarknessOverlay.SortingOrder = -5;

        mDarknessOverlay.transform.position = new Vector3(-2, -2, DIALOG_DARKNESS_OVERLAY_Z_POSITION);
        mDarknessOverlay.gameObject.SetActive(false);
    }

    protected virtual void LocateObjects()
    {
        mCamera = tk2dCamera.Instance;
        if (mCamera == null)
        {
            Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
        }
    }

    /// <summary>
    /// Creates the dialog from its data, then registers and animates it; the typed component is
    /// returned so callers can keep a handle to it.
    /// </summary>
    public T ShowDialog<T>(string friendlyName, DialogDataBase dialogData, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.7f) where T : DialogBase
    {
        T dialogComponent = GuiBase.Create<T>(dialogData);
        ShowDialog(friendlyName, dialogComponent, showDarknessOverlay, darknessOverlayAlpha);
        return dialogComponent;
    }

    private void ShowDialog(string friendlyName, DialogBase dialog, bool showDarknessOverlay = false, float darknessOverlayAlpha = 0.7f)
    {
        if (showDarknessOverlay)
        {
            // Keeps the overlay's current RGB and changes only its alpha, so after
            // ShowBlackOverlay it stays black at the requested alpha.
            mDarknessOverlay.color = new Color(mDarknessOverlay.color.r, mDarknessOverlay.color.g, mDarknessOverlay.color.b, darknessOverlayAlpha);
            mDarknessOverlay.gameObject.SetActive(true);
        }

        // A dialog that is still registered is not closed here. The error is logged and the
        // reference is then replaced, so a later CloseDialog acts only on the new dialog.
        if (mDialogComponent)
        {
            Debug.LogError("ModalDialogManager.ShowDialog called for a dialog of type {0} ({1}) but still has old dialog of type {2} ({3}) showing",
                dialog.GetType().Name, friendlyName, mDialogComponent.GetType().Name, mActiveDialogFriendlyName);
        }

        mDialogComponent = dialog;
        mActiveDialogFriendlyName = friendlyName;

        // The overlay alpha is passed on because the Grow intro fades the overlay in from 0 to
        // that value.
        IntroTransition(dialog, darknessOverlayAlpha);

        MasterAudio.PlaySound3DAndForget("ui_dialog_box", AudioListenerMover.Instance.gameObject.transform);
    }

    public void CloseDialog()
    {
        if (mDarknessOverlay.gameObject.activeInHierarchy)
        {
            // Resets z before hiding, so an OverrideDarknessOverlayPositionZ call lasts only for
            // the current dialog.
            mDarknessOverlay.transform.SetPositionZ(DIALOG_DARKNESS_OVERLAY_Z_POSITION);
            mDarknessOverlay.gameObject.SetActive(false);
        }

        // Clearing the reference here makes dialogIsShowing false immediately, before Unity
        // finishes destroying the object.
        if (mDialogComponent != null)
        {
            OutroTransition(mDialogComponent);
            mDialogComponent = null;
        }
    }

    UiTransitionType GetTransitionType(DialogBase dialog)
    {
        // UseDefault maps to DEFAULT_TRANSITION_TYPE (Grow); any other value is used as given.
        if (dialog.dialogData.transitionType == UiTransitionType.UseDefault)
        {
            return DEFAULT_TRANSITION_TYPE;
        }
        else
        {
            return dialog.dialogData.transitionType;
        }
    }

    void IntroTransition(DialogBase dialog, float darknessOverlayAlpha)
    {
        // Screen centre in camera units; with extents of 1024x768 it is (512, 384).
        float cameraScreenExtentsWidthHalved = (this.mCamera.ScreenExtents.width / 2f);
        float cameraScreenExtentsHeightHalved = (this.mCamera.ScreenExtents.height / 2f);

        switch (GetTransitionType(dialog))
        {
            case UiTransitionType.None:
                dialog.transform.position = new Vector3(cameraScreenExtentsWidthHalved, cameraScreenExtentsHeightHalved, DIALOG_Z_POSITION);
                break;

            case UiTransitionType.SlideRightToLeft:
                // Starts one screen width to the right, at x 512 + 1024 = 1536 in that example,
                // and tweens x back to the centre.
                dialog.transform.position = new Vector3(cameraScreenExtentsWidthHalved + mCamera.ScreenExtents.width, cameraScreenExtentsHeightHalved, DIALOG_Z_POSITION);
                dialog.transform.DOMoveX(cameraScreenExtentsWidthHalved, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                break;

            case UiTransitionType.SlideLeftToRight:
                dialog.transform.position = new Vector3(cameraScreenExtentsWidthHalved - mCamera.ScreenExtents.width, cameraScreenExtentsHeightHalved, DIALOG_Z_POSITION);
                dialog.transform.DOMoveX(cameraScreenExtentsWidthHalved, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);
                break;

            case UiTransitionType.Grow:
                dialog.transform.position = new Vector3(cameraScreenExtentsWidthHalved, cameraScreenExtentsHeightHalved, DIALOG_Z_POSITION);
                // Starts at 0.001 scale in x and y, with z left at 1, and grows to Vector3.one
                // over the tween time.
                dialog.transform.localScale = new Vector3(.001f, .001f, 1f);
                dialog.transform.DOScale(Vector3.one, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE);

                // The overlay is reset to alpha 0 and tweened to darknessOverlayAlpha alongside
                // the scale; this happens even when the overlay was not activated.
                mDarknessOverlay.color = new Color(mDarknessOverlay.color.r, mDarknessOverlay.color.g, mDarknessOverlay.color.b, 0);
                Color newColor = new Color(mDarknessOverlay.color.r, mDarknessOverlay.color.g, mDarknessOverlay.color.b, darknessOverlayAlpha);
                DOTween.To(() => mDarknessOverlay.color, x => mDarknessOverlay.color = x, newColor, TWEEN_TIME_SECONDS);
                break;
        }
    }

    void OutroTransition(DialogBase dialog)
    {
        UiTransitionType transitionType = GetTransitionType(dialog);

        // Outro transitions don't look good so just always remove modal dialogs right away instead of using transitions
        transitionType = UiTransitionType.None;

        switch (transitionType)
        {
            case UiTransitionType.None:
                DestroyDialog(dialog);
                break;

            case UiTransitionType.SlideRightToLeft:
                dialog.transform.DOMoveX(-mCamera.ScreenExtents.width, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE).OnComplete(() => DestroyDialog(dialog));
                break;

            case UiTransitionType.SlideLeftToRight:
                dialog.transform.DOMoveX(mCamera.ScreenExtents.width, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE).OnComplete(() => DestroyDialog(dialog));
                break;

            case UiTransitionType.Grow:
                Vector3 newScale = new Vector3(.001f, .001f, 1f);
                dialog.transform.DOScale(newScale, TWEEN_TIME_SECONDS).SetEase(TRANSITION_EASE_TYPE).OnComplete(() => DestroyDialog(dialog));
                break;
        }
    }

    /// <summary>
    /// Unity destroys the object at the end of the frame, not at once.
    /// </summary>
    void DestroyDialog(DialogBase dialog)
    {
        Destroy(dialog.gameObject);
    }

    public bool dialogIsShowing
    {
        get
        {
            return mDialogComponent != null;
        }
    }

    /// <summary>
    /// Changes only the overlay's z; the new value holds until CloseDialog restores the default.
    /// </summary>
    public void OverrideDarknessOverlayPositionZ(float newPositionZ)
    {
        mDarknessOverlay.transform.SetPositionZ(newPositionZ);
    }

    #region Convenience Methods

    /// <summary>
    /// Each helper builds its data, calls ShowDialog on the singleton instance with the overlay on
    /// at the default 0.7 alpha, and returns the new dialog.
    /// </summary>
    public static DialogOneButton ShowOneButtonDialog(string text, string buttonText, Action buttonClickedCB, string friendlyName = "One Button Dialog")
    {
        DialogDataOneButton dialogData = new DialogDataOneButton(text, buttonClickedCB, buttonText);
        return Singleton<ModalDialogManager>.Instance.ShowDialog<DialogOneButton>(friendlyName, dialogData, showDarknessOverlay: true);
    }

    /// <summary>
    /// Labels come before callbacks here, the reverse of the DialogDataTwoButtons constructor; this
    /// method passes them through in the order that constructor expects.
    /// </summary>
    public static DialogTwoButtons ShowTwoButtonDialog(string text, string buttonText1, string buttonText2, EventManager.VoidDelegate buttonClickedCB1, EventManager.VoidDelegate buttonClickedCB2, string friendlyName = "Two Button Dialog")
    {
        DialogDataTwoButtons dialogData = new DialogDataTwoButtons(text, buttonClickedCB1, buttonClickedCB2, buttonText1, buttonText2, centered: true);
        return Singleton<ModalDialogManager>.Instance.ShowDialog<DialogTwoButtons>(friendlyName, dialogData, showDarknessOverlay: true);
    }

    public static DialogWaitingForSomething ShowWaitingForSomethingDialog(string text, string friendlyName = "Waiting For Something Dialog")
    {
        DialogDataWaitingForSomething dialogData = new DialogDataWaitingForSomething(text);
        return Singleton<ModalDialogManager>.Instance.ShowDialog<DialogWaitingForSomething>(friendlyName, dialogData, showDarknessOverlay: true);
    }

    #endregion
}
