// Stand-in for 2D Toolkit's tk2dUIItem (a button) and tk2dUIManager: pressed by the host as a touch would, no raycasts.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public GameObject sendMessageTarget;
	public string SendMessageOnDownMethodName = "", SendMessageOnClickMethodName = "";
	public event Action OnDown, OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;
	internal event Action OnRelease;

	// Presses the first active, enabled item on go or below it: OnDown, the hold (player loop frames), then OnClick, OnClickUIItem, the send-message.
	public static bool Press(GameObject go, float holdSeconds = 0f)
	{
		tk2dUIItem item = go == null ? null : go.GetComponentInChildren<tk2dUIItem>();
		if (item == null || !item.isActiveAndEnabled || !tk2dUIManager.Instance.InputEnabled) return false;
		item.Down();
		if (holdSeconds > 0f) PlayerLoop.Run(holdSeconds);
		item.Up();
		return true;
	}

	public void SimulateClick() { Down(); Up(); }

	void Down()
	{
		tk2dUIManager.Instance.PressedUIItem = this;
		if (OnDown != null) OnDown();
		Send(SendMessageOnDownMethodName);
	}

	void Up()
	{
		tk2dUIManager.Instance.PressedUIItem = null;
		if (OnClick != null) OnClick();
		if (OnClickUIItem != null) OnClickUIItem(this);
		Send(SendMessageOnClickMethodName);
		if (OnRelease != null) OnRelease();
	}

	void Send(string method)
	{
		if (sendMessageTarget != null && !string.IsNullOrEmpty(method)) sendMessageTarget.SendMessage(method, this, SendMessageOptions.DontRequireReceiver);
	}
}

public class tk2dUIManager : MonoBehaviour
{
	internal static tk2dUIManager sInstance;
	public static tk2dUIManager Instance
	{
		get
		{
			if (sInstance == null) sInstance = FindObjectOfType<tk2dUIManager>();
			if (sInstance == null) sInstance = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return sInstance;
		}
	}
	public tk2dUIItem PressedUIItem { get; internal set; }
	public bool InputEnabled = true;
}
