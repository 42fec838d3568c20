/*
 * Pooled screen-space marker for a world transform. Each frame it projects the target onto the
 * screen and clamps it inside a margin the size of the icon. It shows itself, its collider and the
 * optional toggleThis object only when clamping was needed and the target is outside the main
 * camera's viewport. It also aims its arrow from the target toward the ground camera position.
 * With a positive lifespan it counts down and despawns itself from the "OffscreenIndicatorPanel"
 * pool. Clicking the button moves the camera to the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class OffscreenIndicator : GuiBase
{
    public Transform followTransform;

    public tk2dSprite icon;
    public tk2dSprite directionalArrow;

    public tk2dUIItem moveToTransformButton;
    /// <summary>
    /// Left at -1 or set to any value that is not positive, the camera jump happens instantly with
    /// duration 0.
    /// </summary>
    public float moveToTransformButtonTweenDuration = -1;


    BoxCollider mBoxCollider;

    /// <summary>
    /// Recomputed on every PositionOffscreenIndicator call; it drives sprite visibility and
    /// collider state.
    /// </summary>
    bool offscreen = true;

    public GameObject toggleThis;

    public Collider collider;

    /// <summary>
    /// When true, the local z is forced to 15 after positioning, overriding the z written by
    /// PositionOffscreenIndicator.
    /// </summary>
    public bool overrideZ = false;

    /// <summary>
    /// Use a negative value for an infinite lifespan
    /// </summary>
    public float lifespan = 5f;

    #region Unity

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps pooled instances from stacking
        // duplicate click handlers across spawns.
        moveToTransformButton.OnClick += MoveToTransformButtonClicked;
    }

    void OnDisable()
    {
        moveToTransformButton.OnClick -= MoveToTransformButtonClicked;
    }

    #endregion

    void MoveToTransformButtonClicked()
    {
        this.MoveCameraToTransform(this.moveToTransformButtonTweenDuration);
    }

	public void OnSpawn()
    {
        // The collider is looked up once and reused across later pool reuses.
        if(this.mBoxCollider == null)
            this.mBoxCollider = this.GetComponent<BoxCollider>();

        this.mBoxCollider.enabled = true;
    }
	
    public void SetCamera(tk2dCamera camera)
    {
        this.mCamera = camera;
    }
	
	/// <summary>
	/// Hides the sprites and toggleThis so a despawned instance leaves nothing on screen.
	/// </summary>
	public void OnDespawn()
    {
        this.SetVisible(false);
    }

	void Update()
    {
        if(this.followTransform != null)
        {

            PositionOffscreenIndicator();

            if(this.overrideZ)
                this.transform.SetLocalPositionZ(15);


            RotateDirectionalArrow();

            // Only tick down if lifespan is positive
            if(this.lifespan > 0)
                TickDown();
        }
	}

    /// <summary>
    /// Subtracts frame time from lifespan. At 60 fps the default 5 seconds lasts about 300 frames,
    /// and the instance despawns once it reaches zero or below.
    /// </summary>
    void TickDown()
    {
        this.lifespan -= Time.deltaTime;

        if(lifespan <= 0)
        {
            PoolManager.Pools["OffscreenIndicatorPanel"].Despawn(this.gameObject);
        }
    }

    void PositionOffscreenIndicator()
    {
        // Starts from the position SetFollowPosition gives this transform for the target, then
        // clamps a copy of it.
        this.SetFollowPosition(this, this.followTransform.position);

        Vector3 newPosition = this.transform.position;
        newPosition.z = 0;


        // With an infinite (negative) lifespan, clamping works on the local position instead of
        // the world position.
        if (this.lifespan < 0)
        {
            newPosition = this.transform.localPosition;
            this.transform.SetLocalPositionZ(1);

        }

        offscreen = false;

        // The four checks clamp to [icon width, screen width - icon width] on x and [icon height,
        // screen height - icon height] on y. On a 1024x768 screen with a 64x64 icon, a target at x
        // 1200 ends at x 960 and is flagged offscreen.
        if(newPosition.y > this.mCamera.ScreenExtents.height - this.icon.GetHeight())
        {
            newPosition.y = this.mCamera.ScreenExtents.height - this.icon.GetHeight();
            offscreen = true;
        }

        if (newPosition.x > this.mCamera.ScreenExtents.width - this.icon.GetWidth())
        {
            newPosition.x = this.mCamera.ScreenExtents.width - this.icon.GetWidth();
            offscreen = true;
        }

        if (newPosition.x < this.icon.GetWidth())
        {
            newPosition.x = this.icon.GetWidth();
            offscreen = true;
        }

        if (newPosition.y < this.icon.GetHeight())
        {
            newPosition.y = this.icon.GetHeight();
            offscreen = true;
        }

        if (offscreen)
        {
            // Clamping alone can also trigger for targets close to the edge, so the main camera
            // viewport test makes the final call; targets still inside the viewport stay hidden.
            offscreen = !this.followTransform.IsTransformWithinCameraViewport(Camera.main);
            
        }

        SetVisible(offscreen);
        // The collider follows visibility so a hidden indicator takes no taps.
        this.collider.enabled = offscreen;
        this.transform.localPosition = newPosition;
    }

    void RotateDirectionalArrow()
    {
        Vector3 playerPos = Match.GetGroundCameraPosition();
        Vector3 newRotation = this.directionalArrow.transform.rotation.eulerAngles;

        // The vector from the target to the player is measured against world right around the up
        // axis, then offset by 90 for the sprite. A player due +x of the target gives an angle of
        // 0, so the arrow z is 90.
        Vector3 targetToPlayer = playerPos - this.followTransform.position;

        float degreeFromPlayerToZero = this.SignedAngleBetween(targetToPlayer, Vector3.right, Vector3.up) + 90;


        newRotation.z = degreeFromPlayerToZero;


        this.directionalArrow.transform.rotation = Quaternion.Euler(newRotation);
    }

    void SetVisible(bool visible)
    {
        this.icon.gameObject.GetComponent<Renderer>().enabled = visible;
        this.directionalArrow.gameObject.GetComponent<Renderer>().enabled = visible;

        if(this.toggleThis != null)
            this.toggleThis.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Durations that are not positive, including the default -1, collapse to 0.
    /// </summary>
    public void MoveCameraToTransform(float tweenDuration = -1f)
    {
        if(tweenDuration > 0)
            this.followTransform.MoveCameraToTransform(tweenDuration);
        else
            this.followTransform.MoveCameraToTransform(0);
    }

    float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
    {
        // angle in [0,180]
        float angle = Vector3.Angle (a, b);
        float sign = Mathf.Sign(Vector3.Dot (n, Vector3.Cross (a, b)));

        // angle in [-179,180]
        float signedAngle = angle * sign;
        return signedAngle;
    }
}
