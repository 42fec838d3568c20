/*
 * Base panel positioned over a world point on a tk2d camera. While enabled, it sends the tactical
 * state machine back to WaitForInputState on every map zoom. Subclasses call the base
 * UpdateButtons first to store the camera and position.
 */
using UnityEngine;

public class RadialPanel : GuiBase 
{
    public int radius
    {
        get
        {
            // Radius is a quarter of the native resolution height, truncated: 768 gives 192.
            float sizeReduction = 0.25f;
            float radiusMultiplier = this.mCamera.nativeResolutionHeight * sizeReduction;

            return (int) radiusMultiplier;
        }
    }

    #region Unity

    public virtual void OnEnable()
    {
        EventManager.OnMapZoomed += this.HandleOnMapZoomed;
    }

    public virtual void OnDisable()
    {
        EventManager.OnMapZoomed -= this.HandleOnMapZoomed;
    }

    #endregion

    void HandleOnMapZoomed()
    {
        TacticalStateMachine.Instance.Goto(TacticalStateType.WaitForInputState);
    }

	public virtual void UpdateButtons(tk2dCamera cam, Vector3 worldPosition)
    {
        this.mCamera = cam;
        GuiBase.SetFollowPosition(cam, this.transform, worldPosition);
    }
}
