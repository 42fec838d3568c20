// Stand-in for UnityEngine.Object: identity, destroyed-equals-null, Destroy, Instantiate, FindObjectsOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int sNextId;
		internal int mId = ++sNextId;
		internal bool mDestroyed;
		string mName;

		public virtual string name { get { return mName; } set { mName = value; } }
		public int GetInstanceID() { return mId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && mDestroyed; }
		public override int GetHashCode() { return mId; }

		static bool IsNull(Object o) { return (object)o == null || o.mDestroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj)) PlayerLoop.sDestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject g) g.DestroyTree();
			else if (obj is Component c) c.DestroyComponent();
			else obj.mDestroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			if (g != null) g.transform.root.gameObject.mKeep = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, new Pose(position, rotation)); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		struct Pose { public Vector3 p; public Quaternion r; public Pose(Vector3 p, Quaternion r) { this.p = p; this.r = r; } }

		static Object Clone(Object original, Pose? pose)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				Object o = (Object)original.MemberwiseClone();
				o.mId = ++sNextId;
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<object, object>();
			GameObject copy = Prefab.Clone(src, map);
			copy.name = src.name + "(Clone)";
			Transform t = copy.transform;
			t.position = pose?.p ?? src.transform.position;
			t.rotation = pose?.r ?? src.transform.rotation;
			copy.Register();
			if (copy.activeInHierarchy) copy.Activate(true);
			return original is GameObject ? copy : (Object)map[original];
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject g in PlayerLoop.sObjects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) found.Add(g);
				foreach (Component c in g.mComponents) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Array a = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) a.SetValue(found[i], i);
			return (Object[])a;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { Object[] a = FindObjectsOfType(type); return a.Length > 0 ? a[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
	}
}
