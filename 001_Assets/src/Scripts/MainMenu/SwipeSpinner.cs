/*
 * Spins a transform around Y from horizontal drags that begin on uiItem. Speed decays toward zero
 * by SPEED_REDUCTION_AMOUNT per second and is capped at MAX_SPEED in either direction.
 */
using UnityEngine;

public class SwipeSpinner : MonoBehaviour
{
	private bool mMouseDown = false;
	private float mMouseOriginX;

	public tk2dUIItem uiItem;
	public float speed;
	public Transform toRotate;
	public float INCREASE_AMOUNT = 200.0f;
	public float SPEED_REDUCTION_AMOUNT = 400.0f;
	public float MAX_SPEED = 1000.0f;
	
	
	private void OnEnable()
	{
		uiItem.OnDown += SpinnerClickedDown;
	}
	
	private void OnDisable()
	{
		uiItem.OnDown -= SpinnerClickedDown;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(Input.GetMouseButtonUp(0))
		{
			mMouseDown = false;
		}
		
		if(mMouseDown)
		{
			float mousePos = Input.mousePosition.x;
			float dist = (mousePos - mMouseOriginX);
			// Dragging right lowers speed: a 10-pixel move at deltaTime 0.02 with INCREASE_AMOUNT
			// 200 subtracts 40.
			speed -= dist * Time.deltaTime * INCREASE_AMOUNT;
			mMouseOriginX = mousePos;
		}
		

		toRotate.rotation *= Quaternion.Euler(0f, speed * Time.deltaTime, 0f);
		
		if(speed > 0.0f)
		{
			speed -= ( SPEED_REDUCTION_AMOUNT * Time.deltaTime);
		}
		else
		{
			speed += ( SPEED_REDUCTION_AMOUNT * Time.deltaTime);
		}
		
		// Snaps to zero once speed is smaller than one frame's friction, so it does not keep
		// flipping sign. At 0.02 seconds per frame with the default 400, that step is 8.
		if(Mathf.Abs(speed) < SPEED_REDUCTION_AMOUNT * Time.deltaTime)
		{
			speed = 0.0f;
		}
		
		speed = Mathf.Clamp(speed, -MAX_SPEED, MAX_SPEED);
	}
	
	void SpinnerClickedDown()
	{
		mMouseOriginX = Input.mousePosition.x;
		mMouseDown = true;
	}
}
