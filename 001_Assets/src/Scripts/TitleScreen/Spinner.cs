using UnityEngine;

public class Spinner : MonoBehaviour
{
	private bool mMouseDown = false;

	private Vector2 mMouseOrigin;
	public tk2dUIItem uiItem;
	public float speed;
	public Transform toRotate;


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
		// A release anywhere ends the drag, not only a release over uiItem.
		if(Input.GetMouseButtonUp(0))
		{
			mMouseDown = false;
		}

		if(mMouseDown)
		{
			Vector2 mousePos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// Distance has no sign, so dragging only ever adds speed and the spin always goes one
			// way.
			speed += Vector2.Distance(mousePos, mMouseOrigin);
			mMouseOrigin = mousePos;
			toRotate.rotation *= Quaternion.Euler(0f, speed * Time.deltaTime, 0f);
			//slow it down if they're still holding
			speed -= 1.0f;
		}
		else
		{
			//just set it to 0, don't slow it down
			speed = 0f;
		}
	}

	void SpinnerClickedDown()
	{
		mMouseOrigin = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		mMouseDown = true;
	}
}
