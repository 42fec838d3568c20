// Stand-in for 2D Toolkit's tk2dTextMesh: the text and its style as set; sizes estimated from a fixed glyph cell.
using System.Text.RegularExpressions;
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public const float glyphWidth = 12f, lineHeight = 24f;
	static readonly Regex sStyle = new Regex("\\^(c[0-9a-fA-F]{4}|C[0-9a-fA-F]{8}|g[0-9a-fA-F]{8}|G[0-9a-fA-F]{16})");
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool inlineStyling;
	public int wordWrapWidth, SortingOrder;

	// Upper-left anchored: each character glyphWidth wide, each line lineHeight high, wrapped at wordWrapWidth, times scale.
	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		if (inlineStyling) str = sStyle.Replace(str ?? "", "").Replace("^^", "^");
		int perLine = wordWrapWidth > 0 ? Mathf.Max(1, (int)(wordWrapWidth / glyphWidth)) : int.MaxValue, cols = 0, lines = 0;
		foreach (string line in (str ?? "").Split('\n'))
		{
			int n = line.TrimEnd('\r').Length;
			cols = Mathf.Max(cols, Mathf.Min(n, perLine));
			lines += n == 0 ? 1 : (n - 1) / perLine + 1;
		}
		Vector3 size = new Vector3(cols * glyphWidth * scale.x, lines * lineHeight * scale.y, 0f);
		return new Bounds(new Vector3(size.x / 2f, -size.y / 2f, 0f), size);
	}
}
