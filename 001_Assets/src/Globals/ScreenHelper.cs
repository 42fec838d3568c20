using UnityEngine;

public static class ScreenHelper
{
	public static bool MouseInCameraViewRect
	{
		get { return Camera.main != null && Camera.main.rect.Contains(new Vector2(Input.mousePosition.x / Screen.width, Input.mousePosition.y / Screen.height)); }
	}

	// Viewport point of a world position, mirrored when it lies behind the camera, on the camera plane (z = 0).
	public static Vector3 WorldToNormalizedViewportPoint(Camera cam, Vector3 worldPosition)
	{
		Vector3 p = cam.WorldToViewportPoint(worldPosition);
		if (p.z < 0f)
		{
			p.x = 1f - p.x;
			p.y = 1f - p.y;
		}
		p.z = 0f;
		return p;
	}
}
