/*
 * Counts lifeTime down, then clears its follow sprite's target and deactivates; Reset rearms the
 * timer and parks it at Match.FAR_POSITION.
 */
using UnityEngine;

public class NavitaPing : MonoBehaviour
{
	public MatchFollowSprite followSprite;
	public float lifeTime;
	float mCurLifeTime;

	void Start()
	{
		mCurLifeTime = lifeTime;
	}

	public void Reset()
	{
		mCurLifeTime = lifeTime;
		transform.position = Match.FAR_POSITION;
	}

	void Update()
	{
		mCurLifeTime -= Time.deltaTime;
		if (mCurLifeTime <= 0)
		{
			followSprite.target = null;
			gameObject.SetActive(false);
		}
	}
}
