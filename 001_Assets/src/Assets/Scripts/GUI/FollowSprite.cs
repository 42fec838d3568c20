/*
 * Keeps this sprite over a world-space target every frame. It starts at Match.FAR_POSITION until
 * both a target and a UI camera exist, and cameraToFollow is used only when Awake found no camera.
 */
using UnityEngine;

public class FollowSprite : GuiBase
{
    public tk2dCamera cameraToFollow;
    public Transform target;
    
    void Start()
    {
        this.transform.position = Match.FAR_POSITION;
    }
    
    void Update()
    {
        if (mCamera == null && cameraToFollow != null)
            mCamera = cameraToFollow;
            
        if (target != null && mCamera != null)
        {
            this.SetFollowPosition(this, target.position);
        }
    }
    
    public void SetCamera(tk2dCamera camera)
    {
        mCamera = camera;
    }
}
