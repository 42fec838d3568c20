/*
 * Keeps a GUI element placed over a world target each frame using the base class's
 * SetFollowPosition, once a camera tagged MatchHudCamera is found.
 */
using UnityEngine;

public class MatchFollowSprite : GuiBase
{
    public Transform target;

    private void Start()
    {
        // Parks the element off-screen until it first follows a target.
        transform.position = Match.FAR_POSITION;
    }

    private void Update()
    {
        // The camera lookup repeats every frame until it succeeds.
        if (mCamera == null)
        {
            GameObject hudCamera = GameObject.FindWithTag("MatchHudCamera");
            mCamera = hudCamera != null ? hudCamera.GetComponent<tk2dCamera>() : null;
        }

        if (target != null && mCamera != null)
        {
            SetFollowPosition(this, target.position);
        }
    }
}
