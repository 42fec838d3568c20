// Stand-in for DOTween's ShortcutExtensions on Transform, Camera and Material (tweens bound to a target, killed once it is destroyed).
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		static Tweener On(Tweener t, Object target)
		{
			t.target = target;
			return t;
		}

		static float R(float f) => (float)System.Math.Round(f);

		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) => On(DOTween.To(() => t.position, v => t.position = snapping ? new Vector3(R(v.x), R(v.y), R(v.z)) : v, endValue, duration), t);
		public static Tweener DOMoveX(this Transform t, float endValue, float duration) => On(DOTween.To(() => t.position.x, x => { Vector3 p = t.position; p.x = x; t.position = p; }, endValue, duration), t);
		public static Tweener DOMoveY(this Transform t, float endValue, float duration) => On(DOTween.To(() => t.position.y, y => { Vector3 p = t.position; p.y = y; t.position = p; }, endValue, duration), t);
		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => On(DOTween.To(() => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, endValue, duration), t);
		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => On(DOTween.To(() => t.localScale, v => t.localScale = v, endValue, duration), t);
		public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato) => Shake(t, t, duration, strength, vibrato, false);
		public static Tweener DOShakePosition(this Camera c, float duration, float strength, int vibrato, float randomness) => Shake(c.transform, c, duration, strength, vibrato, false);
		public static Tweener DOShakeRotation(this Camera c, float duration, float strength, int vibrato, float randomness) => Shake(c.transform, c, duration, strength, vibrato, true);
		public static Tweener DOFloat(this Material m, float endValue, string property, float duration) => On(DOTween.To(() => m.GetFloat(property), x => m.SetFloat(property, x), endValue, duration), m);
		public static void DOKill(this Transform t) => DOTween.Kill(t);

		// Shakes about the local position (or local Euler angles) held at start: random offsets that fade to nothing, back at the start at the end.
		static Tweener Shake(Transform t, Object target, float duration, float strength, int vibrato, bool rotation)
		{
			int n = Mathf.Max(2, (int)(vibrato * duration));
			Vector3[] pts = new Vector3[n + 1];
			for (int i = 1; i < n; i++)
				pts[i] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized * strength * (1 - (float)i / n);
			Vector3 o = Vector3.zero;
			return On(DOTween.To(() => { o = rotation ? t.localEulerAngles : t.localPosition; return 0f; }, f =>
			{
				int i = Mathf.Min((int)(f * n), n - 1);
				Vector3 v = o + Vector3.Lerp(pts[i], pts[i + 1], f * n - i);
				if (rotation) t.localEulerAngles = v; else t.localPosition = v;
			}, 1f, duration).SetEase(Ease.Linear), target);
		}
	}
}
