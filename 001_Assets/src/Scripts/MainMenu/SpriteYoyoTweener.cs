/*
 * Pulses a sprite's scale between tweenMinScale and tweenMaxScale using two matched looping
 * tweens, one for X and one for Y. The tweens are built once, paused with the scale reset to 1 on
 * disable, and killed on destroy.
 */
using UnityEngine;
using DG.Tweening;

public class SpriteYoyoTweener : MonoBehaviour {
	public tk2dSprite yoyoSprite;
	private Tweener xTween;
	private Tweener yTween;
	public float tweenMinScale = 1f;
	public float tweenMaxScale = 1.1f;
	public float duration = 1f;
	public Ease ease = Ease.InOutQuad;
	
	void OnEnable() {	
		if(xTween == null)
		{
			// ChangeStartValue makes each loop start from tweenMinScale rather than from the
			// sprite's current scale.
			xTween = DOTween.To(()=> yoyoSprite.scale.x, x => yoyoSprite.SetScaleX(x), tweenMaxScale, duration)
				.SetEase(ease)
				.SetLoops(-1, LoopType.Yoyo)
				.ChangeStartValue(tweenMinScale);

			yTween = DOTween.To(()=> yoyoSprite.scale.y, x => yoyoSprite.SetScaleY(x), tweenMaxScale, duration)
				.SetEase(ease)
				.SetLoops(-1, LoopType.Yoyo)
				.ChangeStartValue(tweenMinScale);
		}
		
		xTween.Play();
		yTween.Play();
	}
	
	void OnDisable() {
		yoyoSprite.SetScaleX(1f);
		yoyoSprite.SetScaleY(1f);
		xTween.Pause();
		yTween.Pause();
	}

	void OnDestroy()
	{
		xTween.Kill();
		yTween.Kill();
	}
}
