// Stand-in for UnityEngine's immediate-mode GUI (OnGUI tools) and Gizmos: records what was drawn this frame; a button is pressed only when the host says so.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public static Color color = Color.white;
		// What OnGUI drew since the frame began: labels, fields, buttons and texture names.
		public static readonly List<string> drawn = new List<string>();
		// The text of the button the host clicks: the next GUILayout.Button with it returns true, once.
		public static string click;

		public static void DrawTexture(Rect position, Texture image) { drawn.Add("texture " + (image == null ? "null" : image.name)); }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }

		internal static void Reset() { color = Color.white; drawn.Clear(); click = null; }
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.drawn.Add(text); }
		public static string TextField(string text) { GUI.drawn.Add(text); return text; }
		public static bool Button(string text)
		{
			GUI.drawn.Add("[" + text + "]");
			if (GUI.click != text) return false;
			GUI.click = null;
			return true;
		}
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
	}
}
