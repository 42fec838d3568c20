/*
 * Points at a UI element. SetToSprite parents the pointer to a sprite and places it locally above
 * or below that sprite, while SetToTransform parents it to the UI camera and tracks a transform's
 * position. SetDelayedPointer stores a name that a once-per-second coroutine looks up until the
 * object is found. Each targeting call starts the particle effect.
 */
using UnityEngine;
using System.Collections;

public class TutorialPointer : GuiBase
{
	private const float UPDATE_DELAYED_POINTER_INTERVAL = 1f;

	public PingPongMover mover;
	Transform followTransform;
	tk2dSprite followSprite;
	public tk2dSprite pointerSprite;
	public string delayedPointerString;
	bool delayedPointerSearching = false;

	float mYOffset;
	bool mFlipped;

	public ParticleSystem particleSystem;

	protected override void Awake()
	{
		base.Awake();
		// Parks the pointer far away so it stays out of view until it is given a target.
		transform.position = TransformExtensions.FarVector3();
	}

	public void SetToSprite(tk2dSprite sprite, float yOffset = 0, bool flipped = false)
	{
		mYOffset = yOffset;
		mFlipped = flipped;
		transform.eulerAngles = Vector3.zero;
		followTransform = null;
		mCamera = GameObject.FindWithTag("MainUiCamera").GetComponent<tk2dCamera>();
		transform.parent = sprite.transform;
		followSprite = sprite;
		PlayParticle();
	}

	public void SetToTransform(Transform item, float yOffset = 0)
	{
		mYOffset = yOffset;
		mFlipped = false;
		transform.eulerAngles = Vector3.zero;
		followSprite = null;
		mCamera = GameObject.FindWithTag("MainUiCamera").GetComponent<tk2dCamera>();
		transform.parent = mCamera.transform;
		followTransform = item;
		PlayParticle();
	}

	void PlayParticle()
	{
		particleSystem.Play();
	}

	public void SetDelayedPointer(string name, float yOffset = 0, bool flipped = false)
	{
		mYOffset = yOffset;
		mFlipped = flipped;
		transform.eulerAngles = Vector3.zero;
		delayedPointerString = name;
		delayedPointerSearching = true;
	}
	

	void Update()
	{
		if (followTransform != null)
		{
			SetFollowPosition(this, followTransform.position);
			// Raises the pointer two of its own heights above the followed point.
			transform.SetLocalPositionY(transform.localPosition.y + (pointerSprite.GetHeight () * 2));
		}
		
		if (followSprite != null)
		{
			transform.SetLocalPositionX(0);
			// With sprite height 40, sprite local Y 10, pointer height 20 and offset 5, the local
			// Y is 55.
			transform.SetLocalPositionY(followSprite.GetHeight() - followSprite.transform.localPosition.y + pointerSprite.GetHeight() + mYOffset);
			transform.SetLocalPositionZ(1);

			if(mFlipped)
			{
				// Mirrors the position below the sprite and turns the pointer 180 degrees.
				transform.SetLocalPositionY(-transform.localPosition.y);
				transform.eulerAngles = new Vector3(0,0,180);
			}
		}
	}

	void OnEnable()
	{
		// Started by name so OnDisable can stop it by name; a re-enabled pointer resumes any
		// pending search.
		StartCoroutine("CheckDelayedPointer");
	}

	void OnDisable()
	{
		StopCoroutine("CheckDelayedPointer");
	}

	IEnumerator CheckDelayedPointer()
	{
		while (true)
		{
			yield return new WaitForSeconds(UPDATE_DELAYED_POINTER_INTERVAL);
			UpdatePointer();
		}
	}

	void UpdatePointer()
	{
		if(delayedPointerSearching)
		{
			Transform pointerFollowTransform = TransformExtensions.LocateTransform(delayedPointerString);
			if(pointerFollowTransform != null)
			{
				// Prefers a sprite on the found object or its children, which gives
				// sprite-relative placement; otherwise the pointer follows the transform itself.
				tk2dSprite sprite = pointerFollowTransform.gameObject.GetComponentInChildren<tk2dSprite>();
				if(sprite != null)
				{
					SetToSprite(sprite, mYOffset, mFlipped);
					// Searching stops as soon as a target is found, whichever way it is attached.
					delayedPointerSearching = false;
				}
				else
				{
					SetToTransform(pointerFollowTransform, mYOffset);
					delayedPointerSearching = false;
				}
			}
		}
	}
}
