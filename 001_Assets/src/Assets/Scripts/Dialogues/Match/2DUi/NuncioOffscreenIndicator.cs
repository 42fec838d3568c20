/*
 * Each frame while a follow target is set, places the indicator at the left or right screen edge,
 * vertically centred, depending on which side of the main camera's flattened forward the target
 * lies, and turns the arrow to match. Both sprites are hidden while the camera looks within 30
 * degrees of the target. SetCamera must run before the first Update, because positioning reads
 * mCamera's screen extents.
 */
using UnityEngine;

public class NuncioOffscreenIndicator : GuiBase
{
    public Transform followTransform;
    public tk2dSprite icon;
    public tk2dSprite directionalArrow;
    float offset = -90;

    public void SetCamera(tk2dCamera camera)
    {
        this.mCamera = camera;
    }

    void Update()
    {
        if (followTransform != null)
        {
            Vector3 newPos = this.transform.position;
            newPos.y = icon.GetHeight();

            // Determine which direction to rotate towards
            Vector3 targetDir = (followTransform.position - Camera.main.transform.position).normalized;
            Vector3 cameraForward = MathHelpers.ForwardClampY(Camera.main.transform.forward);
            Vector3 targetDirOnYZero = MathHelpers.ForwardClampY(targetDir);
            // The forward and target vectors are flattened by ForwardClampY before comparing, so
            // only the horizontal side decides the edge: a negative angle picks the left edge,
            // zero or positive picks the right.
            float angle = MathHelpers.SignedAngle(cameraForward, targetDirOnYZero);

            // The edges are inset by one icon width. With a 1024-wide screen and a 64-wide icon, x
            // is 64 on the left or 960 on the right.
            float minX = this.icon.GetWidth();
            float maxX = this.mCamera.ScreenExtents.width - this.icon.GetWidth();

            if(angle < 0)
            { 
                newPos.x = minX;
                this.SetDirectionalArrow(true);
            }
            else
            {
                newPos.x = maxX;
                this.SetDirectionalArrow(false);
            }

            // Position off to the side, centered vertically on the screen
            newPos.y = this.mCamera.ScreenExtents.height / 2f;
            newPos.z = -1;
            this.transform.position = newPos;

            // Visible only when the angle is more than 30 degrees, so the marker disappears once
            // the target is roughly in front of the camera.
            this.SetVisible(!this.IsLookingAt());
        }
    }

    bool IsLookingAt()
    {
        // Unlike the edge choice, this test uses the full 3D direction, not the flattened one. The
        // limit is inclusive at 30 degrees.
        return Vector3.Angle(Camera.main.transform.forward, (this.followTransform.transform.position - Camera.main.transform.position).normalized) <= 30;
    }

    /// <summary>
    /// Keeps the arrow's current x and y Euler angles and only replaces z: 90 when the flag is
    /// true, 270 when it is false.
    /// </summary>
    void SetDirectionalArrow(bool right)
    {
        float originalRotation = 90;
        Vector3 modifedRotation = this.directionalArrow.transform.eulerAngles;

        if (right)
            modifedRotation.z = originalRotation;
        else
            modifedRotation.z = originalRotation + 180;

        this.directionalArrow.transform.rotation = Quaternion.Euler(modifedRotation);
    }

    void RotateDirectionalArrow()
    { 
        Vector3 playerPos = this.transform.position;
        Vector3 pointZero = new Vector3(this.mCamera.ScreenExtents.width / 2f, this.mCamera.ScreenExtents.height / 2f, -1);
        float degreeFromPlayerToZero = this.SignedAngleBetween(playerPos, pointZero, Vector3.up) + offset;
        Vector3 newRoation = directionalArrow.transform.eulerAngles;
        newRoation.z = degreeFromPlayerToZero;
        directionalArrow.transform.rotation = Quaternion.Euler(newRoation);
    }

    void SetVisible(bool visible)
    {
        this.icon.gameObject.GetComponent<Renderer>().enabled = visible;
        this.directionalArrow.gameObject.GetComponent<Renderer>().enabled = visible;
    }

    /// <summary>
    /// Unsigned angle from Vector3.Angle, given the sign of the cross product projected on n.
    /// Mathf.Sign returns 1 for zero, so parallel or antiparallel vectors come back positive.
    /// </summary>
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
