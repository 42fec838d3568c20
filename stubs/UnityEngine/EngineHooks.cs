// Stand-in glue: sets the core's hooks for primitives, placeholder assets and trigger messages.
using System;
using System.Runtime.CompilerServices;
#pragma warning disable CA2255

namespace UnityEngine
{
	public static class EngineHooks
	{
		[ModuleInitializer]
		internal static void Init() { Install(); }

		public static void Install()
		{
			GameObject.onCreatePrimitive = AddPrimitive;
			Resources.placeholderFactory = Placeholder;
			PlayerLoop.OnEarlyUpdate += () => { Physics.UpdateTriggers(); };
			PlayerLoop.OnReset += () => { Physics.Reset(); GUI.Reset(); };
		}

		// A primitive gets a mesh of its size, a renderer and the matching collider.
		static void AddPrimitive(GameObject go, PrimitiveType type)
		{
			Vector3 size = type == PrimitiveType.Quad ? new Vector3(1f, 1f, 0f) : Vector3.one;
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString(), bounds = new Bounds(Vector3.zero, size) };
			go.AddComponent<MeshRenderer>();
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else go.AddComponent<BoxCollider>().size = size;
		}

		// Missing art is a blank placeholder named after the path; other missing types stay null.
		static Object Placeholder(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object o = type == typeof(Material) ? new Material((Shader)null) : type == typeof(Shader) ? new Shader() : type == typeof(AudioClip) ? new AudioClip()
				: type == typeof(Mesh) ? new Mesh() : type == typeof(RuntimeAnimatorController) ? new RuntimeAnimatorController() : type.IsAssignableFrom(typeof(Texture2D)) ? White() : null;
			if (o != null) o.name = name;
			return o;
		}

		static Texture2D White()
		{
			var t = new Texture2D(2, 2);
			t.SetPixels(new[] { Color.white, Color.white, Color.white, Color.white });
			return t;
		}
	}
}
