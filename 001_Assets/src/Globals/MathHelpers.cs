using UnityEngine;

public static class MathHelpers
{
	public static Vector3 ForwardClampY(this Vector3 v)
	{
		v.y = 0f;
		return v.normalized;
	}

	public static Vector3 CirclePoint2D(int index, int total, float radius)
	{
		float a = 2f * Mathf.PI * index / total;
		return new Vector3(Mathf.Sin(a) * radius, Mathf.Cos(a) * radius, 0f);
	}

	public static Vector3 CirclePoint3D(int index, int total, float radius, float y)
	{
		float a = 2f * Mathf.PI * index / total;
		return new Vector3(Mathf.Sin(a) * radius, y, Mathf.Cos(a) * radius);
	}

	// Degrees from 'from' to 'to' around the y axis, positive clockwise seen from above.
	public static float SignedAngle(Vector3 from, Vector3 to)
	{
		return Vector3.Cross(from, to).y < 0f ? -Vector3.Angle(from, to) : Vector3.Angle(from, to);
	}

	// Ground distance between a camera at this height, pitched down by 'pitch' degrees, and the point it looks at.
	public static float GetZOffset(float height, float pitch)
	{
		return height / System.MathF.Tan(pitch * Mathf.Deg2Rad);
	}

	public static float GetCameraZOffset(Camera cam)
	{
		return GetZOffset(cam.transform.position.y, cam.transform.rotation.eulerAngles.x);
	}

	public static float GetCameraDistanceToGround(Camera cam)
	{
		return cam.transform.position.y / Mathf.Sin(cam.transform.rotation.eulerAngles.x * Mathf.Deg2Rad);
	}

	public static void GetFrustrumAngles(Camera cam, out float xFOV, out float yFOV)
	{
		yFOV = cam.fieldOfView;
		xFOV = 2f * System.MathF.Atan(System.MathF.Tan(yFOV * 0.5f * Mathf.Deg2Rad) * cam.aspect) * Mathf.Rad2Deg;
	}

	// Half the extent on the ground of a view angle 'fov' seen from a camera at this height and pitch.
	public static float GetFrustumDistance(float height, float pitch, float fov)
	{
		return height / Mathf.Sin(pitch * Mathf.Deg2Rad) * System.MathF.Tan(fov * 0.5f * Mathf.Deg2Rad);
	}

	public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
	{
		return Quaternion.Euler(angles) * (point - pivot) + pivot;
	}

	public static float ClampYDistance(Vector3 a, Vector3 b)
	{
		a.y = b.y;
		return Vector3.Distance(a, b);
	}
}
