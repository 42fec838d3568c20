using UnityEngine;

/// <summary>
/// HUD sprite that tracks a world-space target through the operations HUD camera.
/// </summary>
public class OperationsFollowSprite : GuiBase
{
	public Transform target;
	
	// Use this for initialization
	void Start () {
		// Starts at Match.FAR_POSITION so nothing shows before the first follow update.
		transform.position = Match.FAR_POSITION;
	}
	
	// Update is called once per frame
	void Update () {
		// The camera is looked up by tag every frame until it is found or set.
		if (mCamera == null) {
			mCamera = GameObject.FindWithTag("OperationsHudCamera").GetComponent<tk2dCamera>();
		}

		if (target != null && mCamera != null) {
			SetFollowPosition (this, target.position);
		}
		
	}
	
	public void SetCamera(tk2dCamera camera) {
		mCamera = camera;
	}
}
