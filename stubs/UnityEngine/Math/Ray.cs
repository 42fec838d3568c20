// Stand-in for UnityEngine.Ray (Unity's documented ray: the direction is always normalized).
namespace UnityEngine
{
	public struct Ray
	{
		Vector3 mDirection;
		public Vector3 origin;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; mDirection = direction.normalized; }

		public Vector3 direction { get => mDirection; set => mDirection = value.normalized; }
		public Vector3 GetPoint(float distance) => origin + mDirection * distance;
	}
}
