/*
 * Places an error box so that its mWidth is centered horizontally, with its y half the box height
 * above the screen middle. A darkening overlay is stretched across the whole screen behind it.
 */
using UnityEngine;

public class ErrorMessageBox : MonoBehaviour
{
    public tk2dTextMesh errorLabel;
    public tk2dSlicedSprite darknessOverlay;
    public tk2dUILayout uiLayout;

    private float mWidth;
    private float mHeight;

    void Start()
    {
        CalculateSize();
        transform.position = new Vector3((tk2dCamera.Instance.ScreenExtents.width - mWidth) / 2f,
                                         tk2dCamera.Instance.ScreenExtents.height / 2f + mHeight / 2f,
                                         transform.position.z);

        // The overlay is 4 units larger than the screen on each axis and shifted by -2, so it
        // overhangs every edge by 2 units.
        darknessOverlay.dimensions = new Vector2(tk2dCamera.Instance.ScreenExtents.width + 4f,
                                                 tk2dCamera.Instance.ScreenExtents.height + 4f);
        darknessOverlay.transform.position = new Vector3(-2f, -2f, darknessOverlay.transform.position.z);
    }

    /// <summary>
    /// Size is the span between the layout's max and min bounds; it must run before Start uses
    /// mWidth and mHeight.
    /// </summary>
    private void CalculateSize()
    {
        Vector3 max = uiLayout.GetMaxBounds();
        Vector3 min = uiLayout.GetMinBounds();
        mWidth = max.x - min.x;
        mHeight = max.y - min.y;
    }
}
