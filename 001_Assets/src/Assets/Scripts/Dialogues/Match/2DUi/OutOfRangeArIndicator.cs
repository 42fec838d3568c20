/*
 * Each frame, works out the device's position relative to the location origin and shows the player
 * marker's distance from world zero in metres. It turns the arrow container toward zero, corrected
 * for the compass heading and eased over time.
 */
using UnityEngine;

public class OutOfRangeArIndicator : GuiBase
{
    public tk2dSprite icon;
    public tk2dSprite directionalArrow;
    public tk2dTextMesh distanceText;
    public tk2dUIItem item;
    public Transform directionalArrowContainer;

    Vector3 currentPlayerPosition;



    public float compassOnZAngle = 0;

    public void SetCamera(tk2dCamera camera)
    {
        this.mCamera = camera;
    }

    void Update()
    {
        PositionOffscreenIndicator();
        RotateDirectionalArrow();
    }

    void PositionOffscreenIndicator()
    {
        this.currentPlayerPosition = TranslationHelpers.RelativeWorldPosition(Singleton<LocationService>.Instance.originLLA, Singleton<LocationService>.Instance.deviceLLA);
        // Rounded to whole metres, so 12.6 becomes 13 and the text reads "13m".
        int playerDistanceFromZero = Mathf.RoundToInt(Vector3.Distance(Vector3.zero, Singleton<LocationService>.Instance.playerMarker.transform.position));

        this.distanceText.text = playerDistanceFromZero.ToString("#0.##") + "m";

        SetVisible(true);

        // Update calls RotateDirectionalArrow again after this, so the easing advances twice per
        // frame.
        RotateDirectionalArrow();
    }

    void RotateDirectionalArrow()
    {
        float deviceCompassOffset = -Input.compass.trueHeading;

        Vector3 toPointZero = (Vector3.zero - this.currentPlayerPosition).normalized;
        float degreeFromPlayerToZero = MathHelpers.SignedAngle(Vector3.forward, toPointZero);

        // Each call closes a Time.deltaTime * 2 share of the gap along the shortest arc, about 3.3
        // percent at 60 fps, so the arrow turns smoothly instead of snapping.
        float dest = 360 - (deviceCompassOffset + degreeFromPlayerToZero);
        this.compassOnZAngle = Mathf.LerpAngle(this.compassOnZAngle, dest, Time.deltaTime * 2f);

        this.directionalArrowContainer.rotation = Quaternion.Euler(0, 0, compassOnZAngle);
    }

    void SetVisible(bool visible)
    {
        // The icon sprite is reassigned on every visibility call.
        this.icon.SetSprite("ar_walk_icon");

        this.icon.gameObject.GetComponent<Renderer>().enabled = visible;
        this.directionalArrow.gameObject.GetComponent<Renderer>().enabled = visible;
    }


}
