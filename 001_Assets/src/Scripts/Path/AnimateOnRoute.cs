using UnityEngine;

public class AnimateOnRoute : MonoBehaviour
{
	public AnimationDelegate OnComplete;
	public AnimationModifier SetSpeed;
	public TweenDelegate OnMove;
	

	private Path mPath;
	public int mRouteIndex;
	private Route mRoute;
	private float mDelta;
	private bool mPaused;

	private Vector3 lastPos;

	public bool isAnimating = false;
	private float moveSpeed = 1.0f;

	public bool isAutoFacePath = true;

	public float Delta { get { return mDelta; } }

	public void Reset()
	{
		mDelta = 0.0f;
		mPaused = false;
	}

	public void Init(AnimateOnRoute animatorToCopy)
	{
		Init(animatorToCopy.mPath, animatorToCopy.mRouteIndex);
		SetDelta(animatorToCopy.Delta);
	}

	public void Init(Path path)
	{
		Init(path, path.RandomRouteIndex);
	}

	public void Init(Path path, int routeIndex)
	{
		mPath = path;
		mRouteIndex = routeIndex;
		mRoute = path.GetRoute(routeIndex);
		Reset();
	}

	public void SetDelta(float delta)
	{
		mDelta = Mathf.Clamp01(delta);
		PositionOnRoute();
	}
	
	public void StartTween() {
		Reset ();
		isAnimating = true;
	}
	
	void OnDisable() {
		isAnimating = false;	
	}
 
	public void Pause()
	{
		mPaused = true;
	}

	public void Resume()
	{
		mPaused = false;
	}

	public void Move()
	{
		if (!mPaused)
		{
			if (SetSpeed != null)
			{
				moveSpeed = SetSpeed();
			}
			
			if (mRoute != null)
			{
				float pathDelta = moveSpeed * Time.deltaTime / mRoute.Distance;
				mDelta = Mathf.Clamp01(mDelta + pathDelta);
			}

			PositionOnRoute();
		}
	}

	public void Travel(float distance)
	{
		if (mRoute != null && mDelta < 1.0f)
		{
			float pathDelta = distance / mRoute.Distance;
			mDelta = Mathf.Clamp01(mDelta + pathDelta);

			PositionOnRoute();
		}
	}

	public override string ToString()
	{
		return string.Format("[{0} on path {1}: route {2}]", name, mPath.name, mRouteIndex);
	}
	
	void Update() {
		if(isAnimating) {
			Move();	
		}	
	}

	void PositionOnRoute()
	{
		if (mRoute != null)
		{
			Vector3 dirVector;
			Vector3 p = mRoute.PositionOnRoute(mDelta, out dirVector);

			if (OnMove != null)
			{
				OnMove(p, dirVector);
			}
			else
			{
				transform.position = p;

				if(isAutoFacePath)
					transform.LookAt(transform.position + dirVector);
			}
		}

		if (mDelta >= 1.0f)
		{
			isAnimating = false;

			if (OnComplete != null)
			{
				OnComplete(this);
				OnComplete = null;
			}
		}
	}
}
