// Stand-in for UnityEngine.LayerMask: Unity's built-in layer numbers, each other name gets the next free user layer.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] sBuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly List<string> sNames = new List<string>();

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = System.Array.IndexOf(sBuiltIn, layerName);
			if (i >= 0) return i;
			i = sNames.IndexOf(layerName);
			if (i < 0 && sNames.Count < 24) { sNames.Add(layerName); i = sNames.Count - 1; }
			return i < 0 ? -1 : i + 8;
		}

		internal static void Reset() { sNames.Clear(); }
	}
}
