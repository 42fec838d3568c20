// Stand-in for UnityEngine.Matrix4x4 (Unity's documented column-vector maths and OpenGL-style projections).
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		N.Matrix4x4 m;

		Matrix4x4(N.Matrix4x4 m) { this.m = m; }

		public static Matrix4x4 identity => new Matrix4x4(N.Matrix4x4.Identity);
		public Matrix4x4 inverse => new Matrix4x4(N.Matrix4x4.Invert(m, out N.Matrix4x4 i) ? i : default);

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 a = q * new Vector3(s.x, 0f, 0f), b = q * new Vector3(0f, s.y, 0f), c = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4(new N.Matrix4x4(a.x, b.x, c.x, pos.x, a.y, b.y, c.y, pos.y, a.z, b.z, c.z, pos.z, 0f, 0f, 0f, 1f));
		}

		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float c = 1f / MathF.Tan(fov * Mathf.Deg2Rad * 0.5f), d = zNear - zFar;
			return new Matrix4x4(new N.Matrix4x4(c / aspect, 0f, 0f, 0f, 0f, c, 0f, 0f, 0f, 0f, (zFar + zNear) / d, 2f * zFar * zNear / d, 0f, 0f, -1f, 0f));
		}

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			float w = right - left, h = top - bottom, d = zFar - zNear;
			return new Matrix4x4(new N.Matrix4x4(2f / w, 0f, 0f, -(right + left) / w, 0f, 2f / h, 0f, -(top + bottom) / h, 0f, 0f, -2f / d, -(zFar + zNear) / d, 0f, 0f, 0f, 1f));
		}

		public Vector3 MultiplyVector(Vector3 v) => new Vector3(m.M11 * v.x + m.M12 * v.y + m.M13 * v.z, m.M21 * v.x + m.M22 * v.y + m.M23 * v.z, m.M31 * v.x + m.M32 * v.y + m.M33 * v.z);
		public Vector3 MultiplyPoint3x4(Vector3 p) => MultiplyVector(p) + new Vector3(m.M14, m.M24, m.M34);
		public Vector3 MultiplyPoint(Vector3 p) => MultiplyPoint3x4(p) / (m.M41 * p.x + m.M42 * p.y + m.M43 * p.z + m.M44);

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) => new Matrix4x4(a.m * b.m);
	}
}
