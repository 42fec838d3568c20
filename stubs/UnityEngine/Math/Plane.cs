// Stand-in for UnityEngine.Plane (Unity's documented plane: normal and distance from the origin).
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

		public bool Raycast(Ray ray, out float enter)
		{
			float v = Vector3.Dot(ray.direction, normal);
			enter = Mathf.Approximately(v, 0f) ? 0f : -GetDistanceToPoint(ray.origin) / v;
			return enter > 0f;
		}
	}
}
