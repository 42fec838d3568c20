using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class MonoExtensions
{
	// StopDelayedActions bumps the behaviour's generation; pending delayed actions of an older generation are dropped.
	static readonly ConditionalWeakTable<MonoBehaviour, StrongBox<int>> mGenerations = new ConditionalWeakTable<MonoBehaviour, StrongBox<int>>();

	public static void CallActionDelayed(this MonoBehaviour mb, Action action, float delay = 0f)
	{
		StrongBox<int> g = mGenerations.GetOrCreateValue(mb);
		mb.StartCoroutine(Delayed(g, g.Value, action, delay, false));
	}

	public static void CallActionRepeat(this MonoBehaviour mb, Action action, float interval)
	{
		StrongBox<int> g = mGenerations.GetOrCreateValue(mb);
		mb.StartCoroutine(Delayed(g, g.Value, action, interval, true));
	}

	public static void StopDelayedActions(this MonoBehaviour mb)
	{
		mGenerations.GetOrCreateValue(mb).Value++;
	}

	static IEnumerator Delayed(StrongBox<int> generation, int started, Action action, float delay, bool repeat)
	{
		do
		{
			yield return new WaitForSeconds(delay);
			if (generation.Value != started)
				yield break;
			action();
		}
		while (repeat);
	}

	public static void TryStopCoroutine(this MonoBehaviour mb, IEnumerator routine)
	{
		if (routine != null)
			mb.StopCoroutine(routine);
	}

	public static List<Material> GetMaterialsInChildren(this Component c)
	{
		List<Material> materials = new List<Material>();
		foreach (Renderer r in c.GetComponentsInChildren<Renderer>(true))
			materials.Add(r.material);
		return materials;
	}

	public static GameObject Instantiate(GameObject prefab)
	{
		return (GameObject)UnityEngine.Object.Instantiate(prefab);
	}
}
