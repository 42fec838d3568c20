using UnityEngine;

public class FollowTarget : MonoBehaviour
{
	public bool offsetAboveTarget;
	public Vector3 additionalOffset;

	Transform mTarget;
	Renderer mTargetRenderer;
	tk2dCamera mCamera;

	public void Initialize(Transform target)
	{
		mTarget = target;
		mTargetRenderer = target.GetComponentInChildren<Renderer>();
		mCamera = Singleton<UnitHudPanel>.Instance.mCamera;
		if (mCamera == null)
		{
			mCamera = tk2dCamera.Instance;
		}
		Reposition();
	}

	void LateUpdate()
	{
		Reposition();
	}

	public void Reposition()
	{
		if (mTarget == null || mCamera == null || Camera.main == null)
		{
			return;
		}

		Vector3 worldPosition = mTarget.position;
		if (offsetAboveTarget && mTargetRenderer != null)
		{
			worldPosition.y = mTargetRenderer.bounds.max.y;
		}
		GuiBase.SetFollowPosition(mCamera, transform, worldPosition, additionalOffset);
	}
}
