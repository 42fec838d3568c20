// Stand-in for UnityEngine.GameObject: components, activation, tags, layers and scene look-ups.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PrimitiveType { Sphere, Quad = 5 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		public static Action<GameObject, PrimitiveType> onCreatePrimitive;
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true, mInScene, mKeep;
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			Register();
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool template)
		{
			this.name = name;
			transform = (Transform)Attach(typeof(Transform));
		}

		internal void Register()
		{
			mInScene = true;
			PlayerLoop.sObjects.Add(this);
			foreach (Transform c in transform.mChildren) c.gameObject.Register();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			onCreatePrimitive?.Invoke(go, type);
			return go;
		}

		internal bool ActiveChain { get { return mActiveSelf && (transform.mParent == null || transform.mParent.gameObject.ActiveChain); } }
		public bool activeSelf { get { return mActiveSelf; } }
		public bool activeInHierarchy { get { return mInScene && !mDestroyed && ActiveChain; } }

		public void SetActive(bool value)
		{
			if (value == mActiveSelf) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy) Activate(value);
		}

		internal void Activate(bool on)
		{
			Transform[] children = transform.mChildren.ToArray(); // a child made by a message below is woken as it is made
			foreach (Component c in mComponents.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.mDestroyed || activeInHierarchy != on) continue;
				if (on) Wake(mb);
				else
				{
					if (mb.enabled) mb.Message("OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform t in children)
				if (t.gameObject.mActiveSelf && !t.mDestroyed) t.gameObject.Activate(on);
		}

		internal Component Attach(Type type)
		{
			Component.sAdding = this;
			var c = (Component)Activator.CreateInstance(type, true);
			Component.sAdding = null;
			c.gameObject = this;
			mComponents.Add(c);
			return c;
		}

		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			if (c is MonoBehaviour mb && activeInHierarchy) Wake(mb);
			return c;
		}

		// Awake once, then OnEnable while it stays enabled and active.
		void Wake(MonoBehaviour mb)
		{
			if (!mb.mAwoken) { mb.mAwoken = true; mb.Message("Awake"); }
			if (mb.enabled && activeInHierarchy && !mb.mDestroyed) mb.Message("OnEnable");
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { foreach (Component c in mComponents) if (type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponent<T>() { foreach (Component c in mComponents) if (c is T t) return t; return default(T); }

		void Collect<T>(List<T> l, bool inactive, bool one)
		{
			if (!inactive && !ActiveChain) return;
			foreach (Component c in mComponents) if (c is T t) { l.Add(t); if (one) return; }
			foreach (Transform ch in transform.mChildren) { ch.gameObject.Collect(l, inactive, one); if (one && l.Count > 0) return; }
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, true); return l.Count > 0 ? l[0] : default(T); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(l, includeInactive, false); return l.ToArray(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.mParent)
				if (t.gameObject.ActiveChain) { T c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
			return default(T);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!MonoBehaviour.InvokeMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = MonoBehaviour.InvokeMessage(this, methodName, value);
			foreach (Transform t in transform.mChildren.ToArray()) if (t.gameObject.activeInHierarchy) { t.gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver); any = true; }
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static GameObject First(Func<GameObject, bool> match)
		{
			foreach (GameObject g in PlayerLoop.sObjects) if (g.activeInHierarchy && match(g)) return g;
			return null;
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			return First(g =>
			{
				Transform t = g.transform;
				for (int i = parts.Length - 1; i >= 0; i--, t = t.mParent)
				{
					if (parts[i].Length == 0 && i == 0) return t == null;
					if (t == null || t.name != parts[i]) return false;
				}
				return true;
			});
		}
		public static GameObject FindWithTag(string tag) { return First(g => g.tag == tag); }

		internal void DestroyTree()
		{
			if (mDestroyed) return;
			if (activeInHierarchy) { mActiveSelf = false; Activate(false); }
			transform.Detach();
			Dispose();
		}

		void Dispose()
		{
			foreach (Component c in mComponents.ToArray())
			{
				if (c is MonoBehaviour mb && mb.mAwoken) mb.Message("OnDestroy");
				c.mDestroyed = true;
			}
			mDestroyed = true;
			PlayerLoop.sObjects.Remove(this);
			foreach (Transform t in transform.mChildren.ToArray()) t.gameObject.Dispose();
		}
	}
}
