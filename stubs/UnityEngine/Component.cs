// Stand-in for UnityEngine.Component and UnityEngine.Behaviour.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		[ThreadStatic] internal static GameObject sAdding;
		GameObject mGameObject = sAdding;

		public GameObject gameObject { get { return mGameObject; } internal set { mGameObject = value; } }
		public Transform transform { get { return mGameObject?.transform; } }
		public override string name { get { return mGameObject?.name; } set { mGameObject.name = value; } }
		public string tag { get { return mGameObject.tag; } set { mGameObject.tag = value; } }

		public Component GetComponent(Type type) { return mGameObject.GetComponent(type); }
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }

		internal void DestroyComponent()
		{
			if (this is Transform) { Debug.LogError("Can't destroy Transform component of '" + name + "'."); return; }
			if (this is MonoBehaviour mb && mb.mAwoken)
			{
				if (mb.enabled && mGameObject.activeInHierarchy) mb.Message("OnDisable");
				mb.Message("OnDestroy");
			}
			mDestroyed = true;
			mGameObject.mComponents.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (this is MonoBehaviour mb && mb.mAwoken && !mDestroyed && gameObject.activeInHierarchy) mb.Message(value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; } }
	}
}
