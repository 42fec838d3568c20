using UnityEngine;

public class MatchFollowSprite : GuiBase
{
    public Transform target;

    private void Start()
    {
        transform.position = Match.FAR_POSITION;
    }

    private void Update()
    {
        if (mCamera == null)
        {
            mCamera = GameObject.FindWithTag("MatchHudCamera").GetComponent<tk2dCamera>();
        }

        if (target != null && mCamera != null)
        {
            SetFollowPosition(this, target.position);
        }
    }
}
