/*
 * Bobs the object vertically each frame. Y is set to sin(2π·time/interval)·distance/2 +
 * verticalOffset, so with distance 0.3 it swings ±0.15 around the offset.
 */
using UnityEngine;

public class HoverAnimator : MonoBehaviour 
{
	private float time;
    public float verticalOffset;
	public float interval = 1.5f;
	public float distance = 0.3f;
		
	void Start()
	{
		time = 0.0f;
        verticalOffset = Singleton<DefDataManager>.Instance.matchConstants.PulsarVerticalOffset;
	}

	void Update()
	{
		time += Time.deltaTime;
		
		if (time >= interval)
		{
			time = 0.0f;
		}
		
		Vector3 position = transform.position;
		
		// At time 0.375 with interval 1.5 the sine is 1, the peak.
		position.y = (Mathf.Sin(Mathf.Lerp(0, 2*Mathf.PI, time / interval)));
		position.y = (position.y*distance)/2;
        position.y += verticalOffset;

        transform.position = position;
	}
}
