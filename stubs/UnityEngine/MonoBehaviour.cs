// Stand-in for UnityEngine.MonoBehaviour: messages found by reflection, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public interface IYieldWait { bool keepWaiting { get; } }
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal float mSeconds; public WaitForSeconds(float seconds) { mSeconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal string mName;
		internal object mWait;
		internal float mUntil;
		internal int mFrame;
		internal bool mDone;
		internal Coroutine mParent;

		internal void Advance()
		{
			bool more = false;
			try { more = mRoutine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e, mOwner); }
			if (mDone) return;
			if (!more) { Finish(); return; }
			mWait = mRoutine.Current;
			mFrame = Time.frameCount;
			if (mWait is WaitForSeconds w) mUntil = Time.time + w.mSeconds;
			else if (mWait is IEnumerator e) mWait = mOwner.StartCoroutine(e);
			if (mWait is Coroutine c && !c.mDone) c.mParent = this;
		}

		internal void Finish()
		{
			mDone = true;
			if (mParent != null && !mParent.mDone && mParent.mWait == this) mParent.Advance();
		}

		internal bool Ready(bool endOfFrame)
		{
			if (mWait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame || mFrame == Time.frameCount) return false;
			if (mWait is WaitForSeconds) return Time.time >= mUntil - 1e-4f;
			if (mWait is Coroutine c) return c.mDone;
			if (mWait is IYieldWait y) return !y.keepWaiting;
			return true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted;
		internal static readonly List<Coroutine> sRoutines = new List<Coroutine>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		internal sealed class Invocation { public MonoBehaviour owner; public string name; public float time, rate; public int frame; }

		static MethodInfo Method(Type type, string name)
		{
			if (sMethods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length == 0)) found = m;
			return sMethods[(type, name)] = found;
		}

		internal bool Message(string name, object arg = null) { return Message(name, arg, out object r); }

		internal bool Message(string name, object arg, out object result)
		{
			result = null;
			MethodInfo m = Method(GetType(), name);
			if (m == null) return false;
			try { result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { if (!PlayerLoop.sResetting) Debug.LogException(e.InnerException, this); }
			return true;
		}

		// A message as Unity sends it: one that returns an IEnumerator runs as a coroutine.
		internal bool Send(string name, object arg = null)
		{
			if (!Message(name, arg, out object r)) return false;
			if (r is IEnumerator e) StartCoroutine(e);
			return true;
		}

		public static bool InvokeMessage(GameObject go, string name, object arg)
		{
			bool any = false;
			if (go == null || !go.activeInHierarchy) return false;
			foreach (Component c in go.mComponents.ToArray())
				if (c is MonoBehaviour mb && !mb.mDestroyed) any |= mb.Send(name, arg);
			return any;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			Message(methodName, value, out object r);
			return Start(r as IEnumerator, methodName);
		}

		Coroutine Start(IEnumerator routine, string label)
		{
			if (routine == null) return null;
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + gameObject.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { mOwner = this, mRoutine = routine, mName = label };
			sRoutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { foreach (Coroutine c in sRoutines) if (c.mOwner == this && c.mRoutine == routine) c.mDone = true; }
		public void StopCoroutine(string methodName) { foreach (Coroutine c in sRoutines) if (c.mOwner == this && c.mName == methodName) c.mDone = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in sRoutines) if (c.mOwner == this) c.mDone = true; }

		internal static void TickRoutines(bool endOfFrame)
		{
			foreach (Coroutine c in sRoutines.ToArray())
			{
				if (c.mDone) continue;
				if (c.mOwner.mDestroyed) c.mDone = true;
				else if (c.Ready(endOfFrame)) c.Advance();
			}
			sRoutines.RemoveAll(c => c.mDone);
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			sInvokes.Add(new Invocation { owner = this, name = methodName, time = Time.time + time, rate = repeatRate, frame = Time.frameCount });
		}
		public void CancelInvoke() { sInvokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { sInvokes.RemoveAll(i => i.owner == this && i.name == methodName); }
		public bool IsInvoking(string methodName) { return sInvokes.Exists(i => i.owner == this && i.name == methodName); }

		internal static void TickInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray())
			{
				if (i.owner.mDestroyed) { sInvokes.Remove(i); continue; }
				if (i.frame == Time.frameCount || Time.time < i.time - 1e-4f || !sInvokes.Contains(i)) continue;
				if (i.rate > 0f) i.time += i.rate; else sInvokes.Remove(i);
				i.owner.Message(i.name);
			}
		}
	}
}
