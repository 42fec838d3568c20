// Stand-in for UnityEngine.Random (Unity's documented ranges; seeded from UNITY_RANDOM_SEED when set).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random sRandom;

		static System.Random R => sRandom ??= new System.Random(int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int s) ? s : Environment.TickCount);

		public static void InitState(int seed) => sRandom = new System.Random(seed);
		public static void Reset() => sRandom = null;

		public static float value => R.Next(0x1000001) / 16777216f;

		public static int Range(int min, int max) => min < max ? R.Next(min, max) : max < min ? min - R.Next(min - max) : min;
		public static float Range(float min, float max) => min + (max - min) * value;

		public static Vector2 insideUnitCircle { get { float a = value * 2f * Mathf.PI, r = MathF.Sqrt(value); return new Vector2(r * MathF.Cos(a), r * MathF.Sin(a)); } }
		public static Vector3 onUnitSphere { get { float z = value * 2f - 1f, a = value * 2f * Mathf.PI, r = MathF.Sqrt(1f - z * z); return new Vector3(r * MathF.Cos(a), r * MathF.Sin(a), z); } }
		public static Vector3 insideUnitSphere => onUnitSphere * MathF.Cbrt(value);
	}
}
