// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions: fluent settings and control, all null-tolerant (no effect on a null or killed tween).
namespace DG.Tweening
{
	public static class TweenExtensions
	{
		static T Do<T>(this T t, System.Action<T> a) where T : Tween
		{
			if (t != null && t.active) a(t);
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween => t.Do(x => x.ease = ease);
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween => t.Do(x => x.autoKill = autoKillOnCompletion);
		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween => t.Do(x => { x.loops = loops; x.loopType = loopType; });
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t.Do(x => x.independent = isIndependentUpdate);
		public static T SetDelay<T>(this T t, float delay) where T : Tween => t.Do(x => x.delay = delay);
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => t.Do(x => x.onComplete = action);
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => t.Do(x => x.onUpdate = action);
		public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween => t.Do(x => x.onRewind = action);

		public static T Pause<T>(this T t) where T : Tween => t.Do(x => x.playing = false);
		public static T Play<T>(this T t) where T : Tween => t.Do(x => x.DoPlay(x.backwards));
		public static void PlayForward(this Tween t) => t.Do(x => x.DoPlay(false));
		public static void PlayBackwards(this Tween t) => t.Do(x => x.DoPlay(true));
		public static void Restart(this Tween t, bool includeDelay = true) => t.Do(x => x.DoRestart(includeDelay));
		public static void Complete(this Tween t) => t.Do(x => x.DoComplete());
		public static void Kill(this Tween t, bool complete = false) => t.Do(x => { if (complete) x.DoComplete(); x.DoKill(); });
	}
}
