// Stand-in for UnitySlippyMap's Tile as this game's build of the plug-in has it: one map tile (a flat quad) with its address, URL and retry count.
using UnityEngine;

namespace UnitySlippyMap
{
	public class Tile : MonoBehaviour
	{
		public string address, url;
		public int numberOfRetries, x, y;
	}
}
