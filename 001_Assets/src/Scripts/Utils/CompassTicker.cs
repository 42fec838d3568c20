using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scrolls a row of repeated tick sprites as the camera yaw changes, moving the sprite that leaves
/// one end over to the other end.
/// </summary>
public class CompassTicker : Singleton<CompassTicker> 
{
	public GameObject spriteParent;
	public GameObject spritePrefab;

	private const int SIZE_BUFFER = 10;
	private List<tk2dSprite> mSprites;
	private tk2dSprite mLeftMostSprite;
	private tk2dSprite mRightMostSprite;	// keep track of these two for quick access
	private int mLeftMostSpriteIndex;
	private int mRightMostSpriteIndex;
	private int mNumSprites;

	private float mSpriteWidth;

	private float mLeftShiftedSpriteStartX; 	// Print letters outside of the GUI initially and scroll in
	private float mRightShiftedSpriteStartX; 	// Print letters outside of the GUI initially and scroll in
	private float mSpriteStartY;					// Set to be about 10 pixels above the bottom of the screen

	private float mLeftNextX;		// What position the mLeftMost sprite should be at before shifting to the right X 
	private float mRightNextX;	// What position the mRightMost sprite should be at before shifting to the left X.

	public GameObject Player;
	public float MOVE_SPEED = 52f;
	
	private float prevAngle;
	
	public override void Awake() 
	{
		base.Awake();
		
		// Overrides the field initializer and any inspector value, so 70 is always the starting
		// speed.
		MOVE_SPEED = 70f;

		mSprites = new List<tk2dSprite>();

		// Create a prefab temporarily to find out what the sprite's width and start position should be
		var tempSprite = CreateSpriteInstance();
		// The collection must contain "compass_ticker". The sprite is only measured here and then
		// destroyed.
		var spriteSize = tempSprite.Collection.GetSpriteSizeUntrimmed("compass_ticker");
		mSpriteWidth = spriteSize.x;

		// Keep it about 10 pixels above the bottom of the screen
		mSpriteStartY = SIZE_BUFFER + spriteSize.y * 0.5f;

		Destroy(tempSprite.gameObject);
	}
	
	void OnEnable()
	{
		// Yaw is read from the main camera. Without a camera tagged MainCamera, Camera.main is
		// null.
		Player = Camera.main.gameObject;
	}

	// Use this for initialization
	void Start() 
	{
		// Example: screen width 1024 and sprite width 64 give 1024 + 64 + 10 = 1098, so 18
		// sprites.
		float maxWidth = tk2dCamera.Instance.ScreenExtents.width + mSpriteWidth + SIZE_BUFFER;

		// Generate enough sprites to cover the screen plus one sprite and a small buffer
		mNumSprites = Mathf.CeilToInt(maxWidth / mSpriteWidth);
		for (int i = 0; i < mNumSprites; i++) {
			AddSprite();
		}

		// The leftmost sprite will start as sprite 0, going to the right
		mLeftMostSpriteIndex = 0;
		mLeftMostSprite = mSprites[mLeftMostSpriteIndex];
		
		// The rightmost sprite will start as sprite mNumSprites - 1, going to the left
		mRightMostSpriteIndex = mSprites.Count - 1;
		mRightMostSprite = mSprites[mRightMostSpriteIndex];

		// For left side, when we first shift the sprite over (it will lose 1 off the right base), it will be 1 after the last element
		mLeftShiftedSpriteStartX = mNumSprites * mSpriteWidth;

		// For the right side, when we first shift the sprite over (it will lose 1 off the left base), it will be 1 before the first element
		mRightShiftedSpriteStartX = -mSpriteWidth;
		
		// Start moving all the sprites to the left
		// Move the sprites to the left when the sprite goes below mSpriteWidth (which is just 1 left of starting bound)
		mLeftNextX = -(mSpriteWidth / 2);	// This is just halfway between the 0 indexed sprite.
		
		// Calculate how long the parent of this needs to scroll in order for all the sprites to appear when they need to
		mRightNextX = mLeftNextX + (mSpriteWidth * mNumSprites);
	}
	
	private tk2dSprite AddSprite() 
	{
		var letterSprite = CreateSpriteInstance();
		letterSprite.transform.SetParent(spriteParent.transform);
		// Sprites are laid out left to right, one width apart: x = index * width.
		letterSprite.transform.localPosition = new Vector3(mSprites.Count * mSpriteWidth, mSpriteStartY, 1f);
		mSprites.Add(letterSprite);
		return letterSprite;
	}

	private tk2dSprite CreateSpriteInstance() 
	{
		var newSprite = Instantiate(spritePrefab) as GameObject;
		var spriteComponent = newSprite.GetComponent<tk2dSprite>();
		return spriteComponent;
	}
	
	void Update () 
	{
		float newAngle = Player.transform.eulerAngles.y;
		float deltaAngle = prevAngle - newAngle;
		
		// Case #1 - happens when player spins past north (360) or past south (180) backwards (clockwise) (angle is getting larger)
		if (Mathf.Abs(deltaAngle) > 300) {
			if (deltaAngle > 0) {
				deltaAngle -= 360;
			}
			// Case #2 - happens when player spins past north (0) or past south (180) foward (counter-clockwise) (angle is getting smaller)
			else {
				deltaAngle += 360;
			}	
		}
		
		// Adjust for different screen sizes!
		float finalMoveSpeed = MOVE_SPEED * Screen.width / 716;
		if (deltaAngle < 0) 	// spin right (clockwise) (angles get bigger w/ time)
		{
			spriteParent.transform.SetLocalPositionX(spriteParent.transform.localPosition.x + Time.deltaTime * finalMoveSpeed * deltaAngle);
			
			// Check to see that if leftMostSprite goes over the left bound edge, to move it to the end of the right
			if (spriteParent.transform.localPosition.x <= mLeftNextX)
			{
				mLeftNextX -= mSpriteWidth;
				mRightNextX -= mSpriteWidth;
				
				// After the sprite has gone offscreen, move it all the way right.
				mLeftMostSprite.transform.SetLocalPositionX(mLeftShiftedSpriteStartX);
				mLeftShiftedSpriteStartX += mSpriteWidth;
				mRightShiftedSpriteStartX += mSpriteWidth;
				
				// Change the index of the rightmost sprite
				mRightMostSpriteIndex += 1;
				if (mRightMostSpriteIndex >= mNumSprites)
					mRightMostSpriteIndex = 0;
				mRightMostSprite = mSprites[mRightMostSpriteIndex];
				
				// Change the index of the leftmost sprite
				mLeftMostSpriteIndex += 1;
				if (mLeftMostSpriteIndex >= mNumSprites)
					mLeftMostSpriteIndex = 0;
				mLeftMostSprite = mSprites[mLeftMostSpriteIndex];
			}
		} 
		else // spin left (counter-clockwise) (angles decrease w/ time)
		{
			spriteParent.transform.SetLocalPositionX(spriteParent.transform.localPosition.x + Time.deltaTime * finalMoveSpeed * deltaAngle);
			
			// Check to see that if rightMostSprite goes over the left bound edge, to move it to the end of the left
			if ((spriteParent.transform.localPosition.x + mSpriteWidth * (mNumSprites - 1) >= mRightNextX))
			{
				mRightNextX += mSpriteWidth;
				mLeftNextX += mSpriteWidth;
				
				mRightMostSprite.transform.SetLocalPositionX(mRightShiftedSpriteStartX);
				mRightShiftedSpriteStartX -= mSpriteWidth;
				mLeftShiftedSpriteStartX -= mSpriteWidth;
				
				// Update indices
				mRightMostSpriteIndex -= 1;
				if (mRightMostSpriteIndex < 0)
					mRightMostSpriteIndex = mNumSprites - 1;
				mRightMostSprite = mSprites[mRightMostSpriteIndex];
				
				mLeftMostSpriteIndex -= 1;
				if (mLeftMostSpriteIndex < 0)
					mLeftMostSpriteIndex = mNumSprites - 1;
				mLeftMostSprite = mSprites[mLeftMostSpriteIndex];
			}
		}
		prevAngle = newAngle;
	}

	private float mPrevNorthX;
	private float mPrevSouthX;
	private float mPrevEastX;
	private float mPrevWestX;
}
