// Stand-in for DG.Tweening.DOTween (the tween manager and its To/ToAlpha/Sequence factories), driven by the player loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo }

	public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutCubic, InQuint, InOutSine }

	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		internal static readonly List<Tween> sTweens = new List<Tween>();

		static DOTween()
		{
			PlayerLoop.OnPreLateUpdate += Update;
			PlayerLoop.OnReset += () => { sTweens.ForEach(t => t.active = false); sTweens.Clear(); defaultEaseType = Ease.OutQuad; };
		}

		public static void Init() { }

		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) => Add(new TweenerCore<float>(getter, setter, endValue, duration, (a, b, f) => a + (b - a) * f));
		public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration) => Add(new TweenerCore<int>(getter, setter, endValue, duration, (a, b, f) => (int)Math.Round(a + (b - a) * (double)f)));
		public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration) => Add(new TweenerCore<Color>(getter, setter, endValue, duration, Color.Lerp));
		public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) => Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, Vector3.Lerp));
		public static Tweener To(Action<float> setter, float startValue, float endValue, float duration) => To(() => startValue, setter, endValue, duration);
		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration) => To(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration);
		public static Sequence Sequence() => Add(new Sequence());

		static T Add<T>(T t) where T : Tween
		{
			sTweens.Add(t);
			return t;
		}

		internal static void Kill(UnityEngine.Object target)
		{
			foreach (Tween t in sTweens)
				if ((object)t.target == target) t.DoKill();
		}

		static void Update()
		{
			foreach (Tween t in sTweens.ToArray())
			{
				if (!t.active || !t.playing) continue;
				if ((object)t.target != null && t.target == null) { t.DoKill(); continue; }
				float dt = t.independent ? Time.unscaledDeltaTime : Time.deltaTime;
				if (dt <= 0) continue;
				try { t.Advance(dt); }
				catch (Exception e) { t.DoKill(); Debug.LogWarning("DOTween safe mode: tween killed after " + e); }
			}
			sTweens.RemoveAll(t => !t.active);
		}

		internal static float Evaluate(Ease e, float f)
		{
			switch (e)
			{
				case Ease.InQuad: return f * f;
				case Ease.OutQuad: return f * (2 - f);
				case Ease.InOutQuad: return f < .5f ? 2 * f * f : 1 - 2 * (1 - f) * (1 - f);
				case Ease.OutCubic: return 1 - (1 - f) * (1 - f) * (1 - f);
				case Ease.InQuint: return f * f * f * f * f;
				case Ease.InOutSine: return (1 - (float)Math.Cos(Math.PI * f)) / 2;
				default: return f;
			}
		}
	}
}
