// Stand-in for UnityEngine.Animator, Animation and AnimationClip: a plain record of what was asked (nothing animates).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object { }

	public class RuntimeAnimatorController : Object { }

	public class Animator : Behaviour
	{
		// Raised on each SetTrigger: where an animation would fire its events, a listener can do so.
		public static Action<Animator, string> onTrigger;
		readonly Dictionary<string, bool> mBools = new Dictionary<string, bool>();
		public readonly List<string> triggers = new List<string>();
		public float speed = 1f;
		public RuntimeAnimatorController runtimeAnimatorController;

		public void SetTrigger(string name) { triggers.Add(name); onTrigger?.Invoke(this, name); }
		public void SetBool(string name, bool value) { mBools[name] = value; }
		public bool GetBool(string name) { return mBools.TryGetValue(name, out bool v) && v; }
	}

	public class Animation : Behaviour
	{
		string mPlaying;
		public bool Play(string animation) { mPlaying = animation; return true; }
		public bool IsPlaying(string name) { return mPlaying == name; }
	}
}
