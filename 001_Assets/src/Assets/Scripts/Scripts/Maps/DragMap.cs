/*
 * Pans and zooms the main camera over the map from mouse and touch input, and helps other code
 * move or tween the camera. Each frame, Update skips input while a UI item is pressed, while
 * cameraMoving is set, or while time scale is below 1. It then lets OnCancelDrag veto the frame,
 * runs HandleZoom in tactical mode and drags the camera so the ground point under the pointer
 * stays where the press began. KeepCameraInBounds clamps positions to the map's camera region, and
 * zoom heights stay between the match-constant minimum and maximum. A game mode change clears the
 * static tween-complete callback.
 */
using UnityEngine;
using DG.Tweening;

public class DragMap : Singleton<DragMap>
{
    public delegate bool FlagCheck();
    /// <summary>
    /// If several handlers are attached, only the last one's return value decides whether the frame
    /// is cancelled.
    /// </summary>
    public FlagCheck OnCancelDrag;

    public static System.Action OnTweenCameraToHeightComplete;

    private Camera mCamera;
    /// <summary>
    /// Ground point under the pointer at the press; each drag frame measures the pointer's movement
    /// from here.
    /// </summary>
    private Vector3 mDragOrigin;
    /// <summary>
    /// Camera position at the press, which DragDistance compares against.
    /// </summary>
    private Vector3 mDragCameraOriginPosition;
    private Ray mRay;
    /// <summary>
    /// Camera height change per pixel of change in the spacing between two fingers.
    /// </summary>
    private float mPinchZoomSensitivity = 0.25f;
    private bool mProcessInput;

    /// <summary>
    /// True during a two-finger pinch so the same touches don't also pan; HandleZoom clears it once
    /// no touches remain.
    /// </summary>
    private bool mZoomed = false;

    /// <summary>
    /// Static flag that suspends all drag input and makes KeepCameraInBounds return positions
    /// unchanged.
    /// </summary>
    public static bool cameraMoving = false;

    void Start()
    {
        mCamera = GameStateMachine.Instance.mainCamera;
        mZoomed = false;
    }

    void OnEnable()
	{
		GameManager.OnSwitchGameMode += GameModeChanged;
	}	
	
	void OnDisable()
	{
		GameManager.OnSwitchGameMode -= GameModeChanged;
	}

    // Update is called once per frame
    void Update()
    {
        if (tk2dUIManager.Instance.PressedUIItem == null)
        {
            mProcessInput = true;
        }
        else
        {
            mProcessInput = false;
        }

        // Drag and zoom stop while the camera is being moved elsewhere or time is slowed or
        // paused.
        if (cameraMoving || Time.timeScale < 1)
            return;

        if (mCamera && mProcessInput)
        {
            //check for any external systems that want to cancel out the drag
            if (OnCancelDrag != null)
                if (OnCancelDrag())
                    return;

            if (Singleton<ClandestineMap>.Instance.Mode == ZoomType.Tactical)
                HandleZoom();

            if (!mZoomed)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    mDragOrigin = Helpers.GetGroundMousePosition();
                    mDragCameraOriginPosition = mCamera.transform.position;
                }
                else if (Input.GetMouseButton(0) && Input.touchCount < 2)
                {
                    Vector3 hitPosition = Helpers.GetGroundMousePosition();
                    hitPosition.y = 0;
                    // The camera moves opposite to the pointer's ground movement. For example, a
                    // press over x=10 with the pointer now over x=12 shifts the camera by -2 in x,
                    // so x=10 is under the pointer again. The += writes the position before
                    // clamping, and the next line reassigns the clamped value.
                    Vector3 CameraGroundPosition = mCamera.transform.position += (hitPosition - mDragOrigin) * -1;
                    CameraGroundPosition = KeepCameraInBounds(CameraGroundPosition);

                    mCamera.transform.position = CameraGroundPosition;
                }
            }
        }
    }

    public float DragDistance()
    {
        // Straight-line distance since the last press, so a height change also counts.
        float dist = Vector3.Distance(mDragCameraOriginPosition, mCamera.transform.position);
        return dist;
    }

    public float CurrentZoomedOutPercent()
    {
        // Normalized height: 0 at the minimum, 1 at the maximum, unclamped. For example, min 10,
        // max 50 and y 30 give 0.5.
        return (mCamera.transform.position.y - Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight) / (Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight - Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight);
    }

    private void HandleZoom()
    {
        //Don't zoom in tutorial in which we always want our close up view
        if (Singleton<TutorialManager>.Instance.NoZoomTutorialRunning())
            return;

        float previousHeight = mCamera.transform.position.y;

        // Once no fingers are down, panning may resume.
        if (Input.touchCount <= 0)
            mZoomed = false;

        //Get our scroll wheel.
        if (Input.GetAxis("Mouse ScrollWheel") != 0 && ScreenHelper.MouseInCameraViewRect)
        {
            Vector3 pos = mCamera.transform.position;
            // Scrolling forward gives a positive axis value and lowers the camera by 50 units per
            // axis unit before clamping.
            pos.y -= Input.GetAxis("Mouse ScrollWheel") * 50f;
            pos.y = pos.y > Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight ? Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight : pos.y;
            pos.y = pos.y < Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight ? Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight : pos.y;
            mCamera.transform.position = pos;
        }

        //Here is source used for making pinch action
        //http://unity3d.com/support/documentation/Components/net-Multitouch.html         
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            Vector3 newPosition = mCamera.transform.position;
            // Fingers moving apart make the difference negative and lower the camera. For example,
            // spacing growing from 100 to 140 pixels gives -40 × 0.25 = -10 units.
            newPosition.y += deltaMagnitudeDiff * mPinchZoomSensitivity;
            newPosition.y = newPosition.y > Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight ? Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight : newPosition.y;
            newPosition.y = newPosition.y < Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight ? Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight : newPosition.y;
            mCamera.transform.position = newPosition;
            mZoomed = true;
        }

        //if we had a height change trigger an event
        if (previousHeight != mCamera.transform.position.y)
        {
            EventManager.TriggerMapZoomed();
            // The marker scale runs from 2 at the lowest camera height to 4 at the highest.
            Singleton<LocationService>.Instance.playerMarker.localScale = Vector3.Lerp(Vector3.one * 4/2f, Vector3.one * 4, CurrentZoomedOutPercent());
        }
    }

    public Vector3 KeepCameraInBounds(Vector3 position)
    {
        if (cameraMoving)
            return position;

        if (Singleton<ClandestineMap>.Instance.cameraRegion == null)
            return position;

        // The z limits are shifted by the negated camera z offset. MoveCameraToTransformInBounds
        // applies the same shift to its target, so the limits apply to the ground point rather
        // than to the camera itself.
        float zOffset = -MathHelpers.GetCameraZOffset(mCamera);

        if (position.x < Singleton<ClandestineMap>.Instance.cameraRegion.left)
            position.x = Singleton<ClandestineMap>.Instance.cameraRegion.left;

        if (position.x > Singleton<ClandestineMap>.Instance.cameraRegion.right)
            position.x = Singleton<ClandestineMap>.Instance.cameraRegion.right;

        if (position.z < Singleton<ClandestineMap>.Instance.cameraRegion.top + zOffset)
            position.z = Singleton<ClandestineMap>.Instance.cameraRegion.top + zOffset;

        // Bottom is the larger z limit; if top exceeded bottom, this later check would win.
        if (position.z > Singleton<ClandestineMap>.Instance.cameraRegion.bottom + zOffset)
            position.z = Singleton<ClandestineMap>.Instance.cameraRegion.bottom + zOffset;

        return position;
    }

    public void MoveCameraToTransformInBounds(Transform t, float tweenDuration = -1)
    {
        Vector3 targetPos = t.position;
        // Keeps the current height and pulls z back by the camera offset so the transform ends up
        // in view.
        targetPos.y = Camera.main.transform.position.y;
        targetPos -= Vector3.forward * MathHelpers.GetCameraZOffset(Camera.main);

        targetPos = KeepCameraInBounds(targetPos);

        // A non-positive duration, such as the default -1, snaps the camera at once. Otherwise,
        // running tweens on the camera are killed first so they can't fight the new move.
        if (tweenDuration > 0)
        {
            Camera.main.transform.DOKill();
            Camera.main.transform.DOMove(targetPos, tweenDuration).SetAutoKill();
        }
        else
        {
            Camera.main.transform.position = targetPos;
        }
    }

    public void TweenCameraToHeight(float height, float time = .3f)
    {
        height = Mathf.Clamp(height, Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight, Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight);
        
        // Kills any running move so the new tween alone drives the camera; its completion raises
        // the static callback.
        mCamera.transform.DOKill();
        mCamera.transform.DOMoveY(height, time).SetAutoKill().OnComplete(TriggerTweenCameraToHeightComplete);
    }

    public static void TriggerTweenCameraToHeightComplete()
    {
        if (OnTweenCameraToHeightComplete != null)
            OnTweenCameraToHeightComplete();//triggers all who listen
    }

    public float HalfCameraHeight()
    {
        // Midpoint of the height range; for example, 10 and 50 give 30.
        return Mathf.Lerp(Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight, Singleton<DefDataManager>.Instance.matchConstants.MaxMatchCameraHeight, 0.5f);
    }

    public static bool CancelDrag()
    {
        // Always true and matches FlagCheck, so assigning it to OnCancelDrag blocks every drag
        // frame.
        return true;
    }

    //used to clean up any events or specific data
    private void GameModeChanged(GameModeType newMode)
    {
        // Drops every subscriber.
        OnTweenCameraToHeightComplete = null;
    }
}
