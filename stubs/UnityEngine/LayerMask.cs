// Stand-in for UnityEngine.LayerMask: Unity's built-in layer numbers, each other name gets the next free user layer.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] sBuiltIn = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		static readonly List<string> sNames = new List<string>();
		int mMask;

		public int value { get { return mMask; } set { mMask = value; } }
		public static implicit operator int(LayerMask m) { return m.mMask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mMask = i }; }

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = System.Array.IndexOf(sBuiltIn, layerName);
			if (i >= 0) return i;
			i = sNames.IndexOf(layerName);
			if (i < 0 && sNames.Count < 24) { sNames.Add(layerName); i = sNames.Count - 1; }
			return i < 0 ? -1 : i + 8;
		}

		public static string LayerToName(int layer)
		{
			if (layer >= 0 && layer < sBuiltIn.Length) return sBuiltIn[layer] ?? "";
			return layer >= 8 && layer - 8 < sNames.Count ? sNames[layer - 8] : "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}

		internal static void Reset() { sNames.Clear(); }
	}
}
