// Stand-in for UnityEngine renderers, materials, shaders and meshes: plain records of what was asked (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> mProps = new Dictionary<string, object>();
		public Shader shader;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			foreach (var p in source.mProps) mProps[p.Key] = p.Value;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public bool HasProperty(string name) { return mProps.ContainsKey(name); }
		T Get<T>(string name, T fallback) { return mProps.TryGetValue(name, out object v) && v is T t ? t : fallback; }
		public void SetFloat(string name, float value) { mProps[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetColor(string name, Color value) { mProps[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture value) { mProps[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
	}

	public class Mesh : Object
	{
		public Bounds bounds;
		public Vector2[] uv = new Vector2[0];
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		[SerializeField] bool mEnabled = true;
		[SerializeField] Material mMaterial;
		[NonSerialized] bool mOwn;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		public bool enabled { get { return mEnabled; } set { mEnabled = value; } }
		public Material sharedMaterial { get { return mMaterial; } set { mMaterial = value; mOwn = false; } }

		// Unity gives each renderer its own copy of the shared material on first use; a renderer with none gets a blank one.
		public Material material
		{
			get
			{
				if (!mOwn || mMaterial == null) { mMaterial = mMaterial == null ? new Material((Shader)null) { name = "Default-Material (Instance)" } : new Material(mMaterial) { name = mMaterial.name + " (Instance)" }; mOwn = true; }
				return mMaterial;
			}
			set { mMaterial = value; mOwn = true; }
		}

		// World bounds of the mesh (MeshFilter) through the transform, else a unit box at the object's position and scale.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				MeshFilter f = GetComponent<MeshFilter>();
				Bounds b = f != null && f.sharedMesh != null ? f.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
				Vector3 s = t.lossyScale;
				return Physics.Box(t.TransformPoint(b.center), t.rotation, Vector3.Scale(b.extents, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		List<Vector3> mPositions = new List<Vector3>();
		public float startWidth, endWidth;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount { get { return mPositions.Count; } }
		public Vector3 GetPosition(int index) { return mPositions[index]; }
		public void SetVertexCount(int count)
		{
			while (mPositions.Count > count) mPositions.RemoveAt(mPositions.Count - 1);
			while (mPositions.Count < count) mPositions.Add(Vector3.zero);
		}
		public void SetPosition(int index, Vector3 position) { mPositions[index] = position; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}
}
