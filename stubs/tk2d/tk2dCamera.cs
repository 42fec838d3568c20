// Stand-in for 2D Toolkit's tk2dCamera: a pixel-perfect UI camera, one unit a pixel, native resolution = the screen.
using System.Collections.Generic;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	internal static readonly List<tk2dCamera> sCameras = new List<tk2dCamera>();
	// The first created camera still alive, an enabled one first (tk2d keeps its camera across enable toggles).
	public static tk2dCamera Instance
	{
		get
		{
			tk2dCamera first = null;
			foreach (tk2dCamera c in sCameras)
				if (c != null) { if (c.isActiveAndEnabled) return c; if (first == null) first = c; }
			return first;
		}
	}
	public Rect ScreenExtents { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }
	public int nativeResolutionHeight { get { return Screen.height; } }
	public Camera ScreenCamera
	{
		get
		{
			Camera cam = GetComponent<Camera>();
			if (cam == null) cam = gameObject.AddComponent<Camera>();
			cam.orthographic = true;
			cam.orthographicSize = Screen.height / 2f;
			cam.mViewCentre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
			return cam;
		}
	}
	void Awake() { sCameras.Add(this); }
	void OnDestroy() { sCameras.Remove(this); }
}
