// Stand-in for 2D Toolkit's UI controls built on tk2dUIItem (toggle, group, up/down, tween, drop-down, progress, scroll, layout), with the game's own extensions.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
	protected tk2dUIItem Item { get { if (uiItem == null) uiItem = GetComponent<tk2dUIItem>(); return uiItem; } }
	protected static void SetActive(GameObject go, bool on) { if (go != null) go.SetActive(on); }
}

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	public GameObject onStateGO, offStateGO;
	[SerializeField] bool isOn = true;
	internal bool isInToggleGroup;
	public event Action<tk2dUIToggleButton> OnToggle;
	public bool IsOn
	{
		get { return isOn; }
		set { if (isOn == value) return; isOn = value; SetState(); if (OnToggle != null) OnToggle(this); }
	}
	void Awake() { SetState(); }
	void OnEnable() { if (Item != null) Item.OnClick += Clicked; }
	void OnDisable() { if (Item != null) Item.OnClick -= Clicked; }
	void Clicked() { if (!(isOn && isInToggleGroup)) IsOn = !isOn; }
	void SetState() { SetActive(onStateGO, isOn); SetActive(offStateGO, !isOn); }
}

public class tk2dUIToggleButtonGroup : MonoBehaviour
{
	public tk2dUIToggleButton[] toggleBtns = new tk2dUIToggleButton[0];
	public GameObject sendMessageTarget;
	public string SendMessageOnChangeMethodName = "";
	[SerializeField] int selectedIndex;
	public int SelectedIndex
	{
		get { return selectedIndex; }
		set
		{
			if (selectedIndex == value) return;
			selectedIndex = value;
			Apply();
			if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnChangeMethodName)) sendMessageTarget.SendMessage(SendMessageOnChangeMethodName, this, SendMessageOptions.DontRequireReceiver);
		}
	}
	void Awake() { foreach (tk2dUIToggleButton b in toggleBtns) if (b != null) b.isInToggleGroup = true; Apply(); }
	void OnEnable() { foreach (tk2dUIToggleButton b in toggleBtns) if (b != null) b.OnToggle += Toggled; }
	void OnDisable() { foreach (tk2dUIToggleButton b in toggleBtns) if (b != null) b.OnToggle -= Toggled; }
	void Toggled(tk2dUIToggleButton b) { if (b.IsOn) SelectedIndex = Array.IndexOf(toggleBtns, b); }
	void Apply() { for (int i = 0; i < toggleBtns.Length; i++) if (toggleBtns[i] != null) toggleBtns[i].IsOn = i == selectedIndex; }
}

public class tk2dUIUpDownButton : tk2dUIBaseItemControl
{
	public GameObject upStateGO, downStateGO;
	void OnEnable() { SetState(false); if (Item != null) { Item.OnDown += Down; Item.OnRelease += Up; } }
	void OnDisable() { if (Item != null) { Item.OnDown -= Down; Item.OnRelease -= Up; } }
	void Down() { SetState(true); }
	void Up() { SetState(false); }
	void SetState(bool down) { SetActive(upStateGO, !down); SetActive(downStateGO, down); }
}

// The game's press-and-hold scale tween: grows to onDownScale over tweenDuration while held; full = IsMaxScale (OnTweenComplete); release resets (OnTweenReset).
public class tk2dUITweenItem : tk2dUIBaseItemControl
{
	public Vector3 onDownScale = new Vector3(1.2f, 1.2f, 1.2f);
	public float tweenDuration = 1f;
	public event Action OnTweenComplete, OnTweenReset;
	public bool IsMaxScale { get; private set; }
	Vector3 mBaseScale;
	float mHeld = -1f;
	void Awake() { mBaseScale = transform.localScale; }
	void OnEnable() { if (Item != null) { Item.OnDown += Down; Item.OnRelease += Up; } }
	void OnDisable() { if (Item != null) { Item.OnDown -= Down; Item.OnRelease -= Up; } Up(); }
	void Down() { mHeld = 0f; }
	void Up()
	{
		if (mHeld < 0f) return;
		mHeld = -1f;
		transform.localScale = mBaseScale;
		IsMaxScale = false;
		if (OnTweenReset != null) OnTweenReset();
	}
	void Update()
	{
		if (mHeld < 0f || IsMaxScale) return;
		mHeld += Time.unscaledDeltaTime;
		float t = tweenDuration > 0f ? Mathf.Clamp01(mHeld / tweenDuration) : 1f;
		transform.localScale = Vector3.Lerp(mBaseScale, Vector3.Scale(mBaseScale, onDownScale), t);
		if (t < 1f) return;
		IsMaxScale = true;
		if (OnTweenComplete != null) OnTweenComplete();
	}
}

public class tk2dUIDropDownMenu : MonoBehaviour
{
	public List<string> ItemList = new List<string>();
	[SerializeField] int index;
	public event Action OnSelectedItemChange;
	public string SelectedItem { get { return index >= 0 && index < ItemList.Count ? ItemList[index] : ""; } }
	public int Index
	{
		get { return index; }
		set
		{
			index = value;
			UpdateList();
			if (OnSelectedItemChange != null) OnSelectedItemChange();
		}
	}
	public void UpdateList() { index = Mathf.Clamp(index, 0, Mathf.Max(0, ItemList.Count - 1)); }
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float percent;
	public float Value { get { return percent; } set { percent = Mathf.Clamp01(value); } }
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public float ContentLength, VisibleAreaLength, swipeCurrVelocity;
	public GameObject contentContainer;
	public bool allowScrollWheel = true, allowSwipeScrolling = true;
}

// Layout bounds in the layout's local space, as the prefab sets them (bMin, bMax).
public class tk2dUILayout : MonoBehaviour
{
	public Vector3 bMin, bMax;
	public Vector3 GetMinBounds() { return Vector3.Min(bMin, bMax); }
	public Vector3 GetMaxBounds() { return Vector3.Max(bMin, bMax); }
	public void SetBounds(Vector3 pMin, Vector3 pMax) { bMin = pMin; bMax = pMax; }
}

// The game's level indicator: the first `level` of its indicator objects shown.
public class tk2dUIExtIndicator : MonoBehaviour
{
	public GameObject[] indicators = new GameObject[0];
	public void ChangeLevel(int level) { for (int i = 0; i < indicators.Length; i++) if (indicators[i] != null) indicators[i].SetActive(i < level); }
}
