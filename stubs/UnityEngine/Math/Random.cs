// Stand-in for UnityEngine.Random (Unity's documented ranges; seeded from UNITY_RANDOM_SEED when set).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random sRandom;

		static System.Random R => sRandom ??= new System.Random(int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int s) ? s : Environment.TickCount);

		public static void Reset() => sRandom = null;

		public static float value => R.Next(0x1000001) / 16777216f;

		public static int Range(int min, int max) => min < max ? R.Next(min, max) : max < min ? min - R.Next(min - max) : min;
		public static float Range(float min, float max) => min + (max - min) * value;
	}
}
