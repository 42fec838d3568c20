using UnityEngine;

public class PingPongMover : MonoBehaviour
{
	public Vector3 offset;

	Vector3 mStartPosition;

	void OnEnable()
	{
		mStartPosition = transform.localPosition;
	}

	void Update()
	{
		transform.localPosition = mStartPosition + offset * (1f - Mathf.Abs(Time.time % 2f - 1f));	// ping-pong 0..1..0 every 2 s
	}

	void OnDisable()
	{
		transform.localPosition = mStartPosition;
	}
}
