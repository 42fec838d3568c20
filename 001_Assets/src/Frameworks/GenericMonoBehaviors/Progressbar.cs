/*
 * Provides a slider bar that follows a MatchActor on the unit HUD. CreateProgressbar instantiates
 * a prefab, by default the UnitHudPanel's. InitializeProgressBar then parents the bar under the
 * HUD panel, names it, ties it to the target through FollowTarget and applies default colours. Set
 * shows or hides the bar, and forces it hidden while the owning actor is not visible; Reset hides
 * it and sets it full or empty. ProgressbarResetter is a separate helper that pins its own
 * object's rotation every frame.
 */
using UnityEngine;
public class ProgressbarResetter : MonoBehaviour
{
	/// <summary>
	/// Applied in LateUpdate so the fixed 75-degree tilt about X overrides any rotation set during
	/// Update.
	/// </summary>
	Quaternion rotation = Quaternion.identity;

	void Start()
	{
		rotation = Quaternion.Euler(new Vector3(75f, 0f, 0f));
	}

	void LateUpdate()
	{
		transform.rotation = rotation;
	}
}
public class Progressbar : GuiBase
{	
	public const int minPixels = 32;
	public const int maxPixels = 64;

    public tk2dBaseSprite foreSprite;
    public tk2dBaseSprite backSprite;
    public tk2dUIProgressBar slider;
    protected FollowTarget followTarget;
    private MatchActor mParent;
	public tk2dBaseSprite shieldOutline;
	public bool isVertical = false;
	
	/// <summary>
	/// A vertical bar is the horizontal sprite turned 90 degrees by updateRotation, so its
	/// on-screen width is the sprite's height, and its height is the sprite's width.
	/// </summary>
	public float width { get { return isVertical ? foreSprite.GetHeight() : foreSprite.GetWidth(); } }
	public float height { get { return isVertical ? foreSprite.GetWidth() : foreSprite.GetHeight(); } }
	public bool offsetAboveTarget { get { return followTarget.offsetAboveTarget; } }

	public void SetParent(MatchActor mono)
	{
		mParent = mono;
	}

	protected override void Awake()
	{
		base.Awake();
		LocateObjects();
	}

	public void Reset(bool isFull = true)
	{
		// Reset always leaves the bar hidden; only Set with isVisible true shows it again.
		Disable();
		if (isFull)
		{
			slider.Value = 1.0f;
		} else
		{
			slider.Value = 0.0f;
		}
		updateRotation();
	}

	public void SetColors(Color foreColor, Color backColor)
	{
		foreSprite.color = foreColor;
		backSprite.color = backColor;
	}

	public void SetOffset(bool offsetAboveTarget, float additionalOffsetInPixels = 0)
	{
		followTarget.offsetAboveTarget = offsetAboveTarget;
		followTarget.additionalOffset = new Vector3(0f, additionalOffsetInPixels, 0);
		followTarget.Reposition();
	}

	public void Set(bool isVisible, float value = 0)
	{
		// An invisible owner overrides the caller, so the bar is never shown over a hidden actor,
		// and the value is left untouched while the bar is hidden.
		if(mParent != null && !mParent.IsVisible())
		{
			isVisible = false;
		}
		SetActive(isVisible);

		if(isVisible) slider.Value = value;
	}

	public void Set(float value = 0)
	{
		slider.Value = value;
	}

	public static Progressbar CreateProgressbar(MatchActor target)
	{
		return CreateProgressbar(Singleton<UnitHudPanel>.Instance.progressbarPrefab, target, "Progressbar");
	}

	public static Progressbar CreateProgressbar(MatchActor target, string barName)
	{
		return CreateProgressbar(Singleton<UnitHudPanel>.Instance.progressbarPrefab, target, barName);
	}

	public static Progressbar CreateProgressbar(GameObject prefab, MatchActor target, string barName)
	{
		GameObject	progressbarGo = Object.Instantiate(prefab) as GameObject;
		Progressbar progressbar = progressbarGo.GetComponent<Progressbar>();
		InitializeProgressBar(progressbar, target, barName);
		return progressbar;
	}

	public static void InitializeProgressBar(Progressbar progressbar, MatchActor target, string barName)
	{
		progressbar.gameObject.transform.parent = Singleton<UnitHudPanel>.Instance.transform;
		// For a target named "Scout" and barName "Progressbar", the object becomes
		// "Scout.Progressbar".
		progressbar.gameObject.name = target.name + "." + barName;
		progressbar.gameObject.layer = MatchLayers.ngui;
		progressbar.SetParent(target);
		// Makes sure followTarget and slider exist before the lines below use them; components are
		// added only when missing, so repeating this after Awake adds nothing.
		progressbar.LocateObjects();
		progressbar.followTarget.Initialize(target.gameObject.transform);
		progressbar.SetOffset(false);
		progressbar.SetColors(Color.blue, Color.magenta);
	}

	protected override void LocateObjects()
	{
		base.LocateObjects();
		
		if (followTarget == null)
		{
			followTarget = gameObject.AddComponent<FollowTarget>();
		}
		
		if (slider == null)
		{
			slider = gameObject.GetComponentSafe<tk2dUIProgressBar>();
		}
	}

	void updateRotation()
	{
		if(isVertical)
		{
			transform.rotation = Quaternion.Euler(0f, 0f, 90f);
		}
		else
		{
			transform.rotation = Quaternion.identity;
		}
	}
}
