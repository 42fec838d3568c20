/*
 * Small standalone utilities: a mutable int holder, number and time formatting, file reading, list
 * shuffling, weighted random choice, comparisons and color conversion, plus thin wrappers that
 * forward to physics raycasting, an MD5 helper and Match. Callers supply any random generator, so
 * no state is shared.
 */
using UnityEngine;

#region Helper Classes/Functions
public class RefInt
{
	public int i;
	public RefInt(int value)
	{
		i = value;
	}
}

#endregion

public static class Helpers
{
	public static string Format(float value, int decimals)
	{
		// For example, decimals 2 gives "0.##", so 3.14159 shows as "3.14" and 3.0 as "3".
		return value.ToString(decimals > 0 ? "0." + new string('#', decimals) : "0");
	}

	public static string GetFileContents(string path)
	{
		return System.IO.File.Exists(path) ? System.IO.File.ReadAllText(path) : null;
	}

	public static string CalculateMD5(string text)
	{
		return MD5Wrapper.Md5Sum(text);
	}

	public static void Shuffle<T>(this System.Collections.Generic.List<T> list, System.Random rng)
	{
		// Each slot from the end swaps with a random index at or below it, so an element may stay
		// in place.
		for (int i = list.Count - 1; i > 0; i--)
		{
			int j = rng.Next(i + 1);
			T t = list[i];
			list[i] = list[j];
			list[j] = t;
		}
	}

	public static T WeightedChanceSelect<T>(System.Collections.Generic.List<T> items, int[] weights, System.Random rng)
	{
		int total = 0;
		for (int i = 0; i < items.Count; i++)
			total += weights[i];
		// With weights 1 and 3, pick is 0 to 3: 0 selects the first item and 1 to 3 the second.
		int pick = rng.Next(total);
		for (int i = 0; i < items.Count; i++)
		{
			pick -= weights[i];
			if (pick < 0)
				return items[i];
		}
		return items[items.Count - 1];
	}

	/// <summary>
	/// Any other operator is treated as equality.
	/// </summary>
	public static bool Evaluate(int value, float delta, Operator op)
	{
		switch (op)
		{
		case Operator.LessThan:
			return value < delta;
		case Operator.GreaterThan:
			return value > delta;
		default:
			return value == delta;
		}
	}

	public static string FormatTimeHoursMinutesAndSeconds(int seconds)
	{
		// For example, 3725 gives "1:02:05".
		return string.Format("{0}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
	}

	public static string FormatTimeMinutesAndSeconds(int seconds)
	{
		// Minutes are not capped, so 3725 gives "62:05".
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}

	public static Color Color255(int r, int g, int b, int a)
	{
		return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
	}

	public static bool DebugRaycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
	{
		return Physics.Raycast(ray, out hit, distance, layerMask);
	}

	public static string ReplaceFirstOccurrence(string source, string find, string replace)
	{
		int index = source.IndexOf(find, System.StringComparison.Ordinal);
		return index < 0 ? source : source.Substring(0, index) + replace + source.Substring(index + find.Length);
	}

	public static Vector3 GetGroundMousePosition()
	{
		return Match.GetGroundMousePosition();
	}
}
