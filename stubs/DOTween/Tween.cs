// Stand-in for DOTween's Tween, Tweener and Sequence: timing, delay, loops, direction and callbacks as DOTween documents them.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public abstract class Tween
	{
		internal float duration, delay, elapsedDelay, time;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool active = true, playing = true, autoKill = true, backwards, complete, started, independent;
		internal UnityEngine.Object target;
		internal TweenCallback onComplete, onUpdate, onRewind;

		internal float Full => loops < 0 ? float.PositiveInfinity : duration * loops;

		internal abstract void Startup();
		internal abstract void Apply(float position, bool callbacks);

		internal void Goto(float t, bool callbacks = true)
		{
			if (!started) { started = true; Startup(); }
			bool was = complete;
			time = t;
			complete = t >= Full;
			if (duration > 0)
			{
				int cl = (int)(t / duration);
				if (loops > 0 && cl >= loops) cl = loops - 1;
				t -= cl * duration;
				if (loopType == LoopType.Yoyo && (cl & 1) == 1) t = duration - t;
			}
			Apply(t, callbacks);
			onUpdate?.Invoke();
			if (complete && !was) { playing = false; onComplete?.Invoke(); }
		}

		internal void Advance(float dt)
		{
			if (!backwards && elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay) return;
				dt = elapsedDelay - delay;
				elapsedDelay = delay;
			}
			if (!backwards) Goto(Math.Min(time + dt, Full));
			else if (time - dt > 0) Goto(time - dt);
			else { Goto(0); playing = false; onRewind?.Invoke(); }
			if (complete && autoKill) DoKill();
		}

		internal void DoPlay(bool back)
		{
			backwards = back;
			playing = back ? time > 0 : !complete;
		}

		internal void DoRestart(bool includeDelay)
		{
			elapsedDelay = includeDelay ? 0 : delay;
			backwards = complete = false;
			time = 0;
			if (started) Apply(0, false);
			playing = true;
		}

		internal void DoComplete()
		{
			if (loops < 0 || complete) return;
			elapsedDelay = delay;
			Goto(Full, false);
			if (autoKill) DoKill();
		}

		internal void DoKill() => active = playing = false;
	}

	public abstract class Tweener : Tween
	{
		public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1);
	}

	sealed class TweenerCore<T> : Tweener
	{
		readonly Func<T> mGetter;
		readonly Action<T> mSetter;
		readonly Func<T, T, float, T> mLerp;
		T mStart, mEnd;

		internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, float dur, Func<T, T, float, T> lerp)
		{
			mGetter = getter;
			mSetter = setter;
			mEnd = endValue;
			duration = dur;
			mLerp = lerp;
		}

		internal override void Startup() => mStart = mGetter();

		internal override void Apply(float position, bool callbacks) => mSetter(mLerp(mStart, mEnd, DOTween.Evaluate(ease, duration > 0 ? position / duration : 1)));

		public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1)
		{
			if (!active) return this;
			mStart = newStartValue is T v ? v : (T)Convert.ChangeType(newStartValue, typeof(T));
			started = true;
			if (newDuration > 0) duration = newDuration;
			time = 0;
			complete = false;
			Apply(0, false);
			return this;
		}
	}

	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween, TweenCallback callback)> mItems = new List<(float, Tween, TweenCallback)>();
		float mPrev = -1;

		internal Sequence() => ease = Ease.Linear;

		public Sequence Append(Tween t)
		{
			DOTween.sTweens.Remove(t);
			mItems.Add((duration, t, null));
			duration += t.Full;
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			mItems.Add((duration, null, callback));
			return this;
		}

		internal override void Startup() { }

		internal override void Apply(float position, bool callbacks)
		{
			foreach (var (at, tween, callback) in mItems)
			{
				if (tween != null) { if (position >= at && mPrev < at + tween.Full) tween.Goto(Math.Min(position - at, tween.Full)); }
				else if (callbacks && at > mPrev && at <= position) callback();
			}
			mPrev = position;
		}
	}
}
