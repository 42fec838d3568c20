// Stand-in for Unity's player loop: the host and tests drive frames, reset and hooks for other stand-ins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static float frameTime = 1 / 30f;
		public static event Action OnReset, OnEarlyUpdate, OnPreLateUpdate;
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<KeyValuePair<Object, float>> sDestroyQueue = new List<KeyValuePair<Object, float>>();
		internal static bool sResetting;

		public static void Step()
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = frameTime;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.unscaledTime += frameTime;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour mb in Behaviours()) if (mb.mAwoken && !mb.mStarted)
				{
					mb.mStarted = true;
					mb.Send("Start");
				}
			Pass("FixedUpdate");
			OnEarlyUpdate?.Invoke();
			Pass("Update");
			MonoBehaviour.TickInvokes();
			MonoBehaviour.TickRoutines(false);
			OnPreLateUpdate?.Invoke();
			Pass("LateUpdate");
			GUI.drawn.Clear();
			Pass("OnGUI");
			MonoBehaviour.TickRoutines(true);
			foreach (var d in sDestroyQueue.ToArray())
				if (d.Value <= Time.time + 1e-4f && sDestroyQueue.Remove(d)) Object.DestroyImmediate(d.Key);
			Application.EndFrame();
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (float t = 0f; t < seconds - frameTime * 0.01f; t += frameTime) Step();
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (GameObject g in sObjects.ToArray())
				for (int i = 0; i < g.mComponents.Count; i++)
					if (g.mComponents[i] is MonoBehaviour mb && mb.enabled && !mb.mDestroyed && g.activeInHierarchy) yield return mb;
		}

		static void Pass(string message)
		{
			foreach (MonoBehaviour mb in Behaviours()) if (mb.mStarted) mb.Message(message);
		}

		public static void Broadcast(string message, object arg = null)
		{
			foreach (GameObject g in sObjects.ToArray()) MonoBehaviour.InvokeMessage(g, message, arg);
		}

		internal static void DestroyRoots(bool all)
		{
			foreach (GameObject g in sObjects.ToArray())
				if (g.transform.mParent == null && (all || !g.mKeep)) Object.DestroyImmediate(g);
		}

		public static void Reset()
		{
			sResetting = true;
			try
			{
				for (int i = 0; i < 3 && sObjects.Count > 0; i++) DestroyRoots(true);
			}
			catch (Exception) { }
			foreach (GameObject g in sObjects) g.mDestroyed = true;
			sObjects.Clear();
			sDestroyQueue.Clear();
			MonoBehaviour.sRoutines.Clear();
			MonoBehaviour.sInvokes.Clear();
			sResetting = false;
			frameTime = 1 / 30f;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Resources.Reset();
			LayerMask.Reset();
			Random.Reset();
			OnReset?.Invoke();
		}
	}
}
