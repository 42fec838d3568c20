/*
 * Turns left mouse button state into three callbacks, one per frame at most, unless input is
 * disabled or a tk2d UI item is being pressed. Update records the pressed UI item, and LateUpdate
 * checks that record and the live value before it reads the mouse. Disabling input also sets
 * DragMap.cameraMoving and shows a full-screen click shield, which is made from Resources on first
 * use.
 */
using UnityEngine;

public class InputManager : Singleton<InputManager> {
	public System.Action OnMouseDown;
	public System.Action OnMouseUp;
	public System.Action OnMouseStay;

	private bool mProcessInput = true;
	private tk2dSlicedSprite mClickShield;
	private const float CLICK_SHIELD_Z_POSITION = -1f;

	tk2dUIItem item;

	public void Update() {
		// Saved here so that LateUpdate also blocks mouse callbacks when the UI press showed up
		// only in this earlier phase.
		item = tk2dUIManager.Instance.PressedUIItem;
	}

	public void SetInputActive() {
		SetInputActive(true);
	}
	
	public void SetClickShield(bool active) {
		if (mClickShield == null) {
			CreateClickShield();
		}
		mClickShield.gameObject.SetActive(active);
	}
	
	private void CreateClickShield() {
		GameObject prefab = Resources.Load("ClickShieldOverlay") as GameObject;
		GameObject go = Instantiate(prefab) as GameObject;
		mClickShield = go.GetComponent<tk2dSlicedSprite>();
		// The shield is 4 units bigger than the screen and offset by -2, so it overhangs each edge
		// by 2. For example, 1024x768 extents give 1028x772 running from -2 to 1026 and from -2 to
		// 770.
		mClickShield.dimensions = new Vector2(tk2dCamera.Instance.ScreenExtents.width + 4f, tk2dCamera.Instance.ScreenExtents.height + 4f);
		mClickShield.SortingOrder = -5;
		mClickShield.transform.position = new Vector3(-2f, -2f, CLICK_SHIELD_Z_POSITION);
		mClickShield.gameObject.SetActive(false);
	}

	public void SetInputActive(bool active) {
		// Disabling input sets this flag to true and shows the click shield, and enabling it
		// reverses both.
		DragMap.cameraMoving = !active;
		mProcessInput = active;
		SetClickShield(!active);
	}

	public void LateUpdate() {
		// process input only if we haven't pressed the hud AND we are allowing input.
		if (item==null && tk2dUIManager.Instance.PressedUIItem == null && mProcessInput) {
			ProcessMouse();
		}
	}

	private void ProcessMouse() {
		// handle the mouse input
		if (Input.GetMouseButtonDown(0)) {
			if (OnMouseDown != null) {
				OnMouseDown();
			}
		} else if (Input.GetMouseButtonUp(0)) {
			if (OnMouseUp != null) {
				OnMouseUp();
			}
		} else if (Input.GetMouseButton(0)) {
			if (OnMouseStay != null) {
				OnMouseStay();
			}
		}
	}
}
