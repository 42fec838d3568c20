using UnityEngine;

public class HorizontalCompass : MonoBehaviour
{
    public float Distance = 1000F; // shown on the compass within this distance of the player
    public Texture TARGET;
    public float Icon_Width = 25;
    public float Icon_Height = 25;

    public float getAtan_DEG() // bearing from the player (main camera) to this target, 0..360 clockwise from north (+z) like eulerAngles.y
    {
        return Quaternion.LookRotation(transform.position - Camera.main.transform.position).eulerAngles.y;
    }

    public float getIcon_Width()
    {
        return Icon_Width;
    }

    public float getIcon_Height()
    {
        return Icon_Height;
    }

    public Texture getTARGET()
    {
        return TARGET;
    }
}
