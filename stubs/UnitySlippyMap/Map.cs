// Stand-in for UnitySlippyMap's Map and Layer as this game's build of the plug-in uses them: the map root (zoom, WGS84 centre) and its layers.
using System;
using UnityEngine;

namespace UnitySlippyMap
{
	public class Map : MonoBehaviour
	{
		static Map sInstance;
		public float CurrentZoom;
		public double[] CenterWGS84 = { 0d, 0d };

		public static Map Instance
		{
			get
			{
				if (sInstance == null) sInstance = FindObjectOfType<Map>();
				if (sInstance == null) sInstance = new GameObject("[Map]").AddComponent<Map>();
				return sInstance;
			}
		}

		// This game's build of the plug-in calls into the game's ClandestineMap (found by name, as Unity finds messages).
		internal static dynamic Clandestine
		{
			get
			{
				Type type = Type.GetType("ClandestineMap, Assembly-CSharp");
				return type == null ? null : FindObjectOfType(type);
			}
		}

		void Awake() { sInstance = this; }

		public T CreateLayer<T>(string name) where T : Layer
		{
			GameObject go = new GameObject(name);
			go.transform.parent = transform;
			return go.AddComponent<T>();
		}
	}

	public class Layer : MonoBehaviour { }
}
