/*
 * Draws a rectangular camera region as a flat quad on the ground plane, raised to height yOffset.
 * Init stores the rectangle and calls Reposition. The first Reposition call creates the quad from
 * the "AreaSelectQuad" resource, and each call places, scales and rotates it. Show, Hide, SetLayer
 * and Kill then act on that quad.
 */
using UnityEngine;

public class VisualCameraRegion : MonoBehaviour {

    protected SerializedRect regionDef;
    public float yOffset = 1;

    GameObject quad;

    public void Show()
    {
        if (quad != null)
            quad.SetActive(true);
    }

    public void Hide()
    {
        if (quad != null)
            quad.SetActive(false);
    }

    public void SetLayer(int layer)
    {
        gameObject.layer = layer;
        // Throws if quad is still null, so Init must run before this.
        quad.layer = layer;
    }

    public void Init(CameraRegion cameraRegion)
    {
        Init(cameraRegion.centerX, cameraRegion.centerZ, cameraRegion.meterWidth, cameraRegion.meterHeight);
    }

    public void Init(float x, float z, float width, float height)
    {
        if(regionDef == null)
            regionDef = new SerializedRect(x, z, width, height);
        else
        {
            regionDef.x = x;
            // The rectangle's y field holds the world z coordinate.
            regionDef.y = z;
            regionDef.width = width;
            regionDef.height = height;
        }

        Reposition();
    }

    public void Reposition()
    {
        if(quad == null)
            quad = Instantiate(Resources.Load("AreaSelectQuad", typeof(GameObject))) as GameObject;

        quad.transform.position = new Vector3(regionDef.x, yOffset, regionDef.y);
        quad.transform.localScale = new Vector3(regionDef.width, regionDef.height, 1);
        // A 90-degree turn about x lays the quad flat, so its scale width and height span world x
        // and z.
        quad.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
    }

    public void Kill()
    {
        Destroy(quad.gameObject);
        Destroy(gameObject);
    }
}
