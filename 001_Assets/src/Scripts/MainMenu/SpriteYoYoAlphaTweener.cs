/*
 * Pulses a sprite's alpha back and forth between tweenMaxAlpha and tweenMinAlpha for as long as
 * the component is enabled. Each tween update writes the current value into the sprite colour, and
 * disabling restores full alpha.
 */
using UnityEngine;
using DG.Tweening;

public class SpriteYoYoAlphaTweener : MonoBehaviour {
	public tk2dBaseSprite yoyoSprite;
	private Tweener alphaTween;
	public float tweenMinAlpha = 0;
	public float tweenMaxAlpha = 1f;
	public float duration = 1f;
	public Ease ease = Ease.InOutQuad;
	
	void OnEnable() {	
		currColor = yoyoSprite.color;
		currColor.a = tweenMaxAlpha;
		yoyoSprite.color = currColor;
		if(alphaTween == null) {
			alphaTween = DOTween.To(() => currAlpha, x => currAlpha = x, tweenMinAlpha, duration)
				.SetEase(ease)
				.SetLoops(-1, LoopType.Yoyo)
				.ChangeStartValue(tweenMaxAlpha)
				.OnUpdate(UpdateColor);
		}
		
		alphaTween.Restart();
		alphaTween.Play();
	}
	
	Color currColor = Color.white;
	float currAlpha;
	
	void UpdateColor()
	{
		currColor.a = currAlpha;
		yoyoSprite.color = currColor;
	}
	
	void OnDisable() {
		currColor.a = 1;
		yoyoSprite.color = currColor;
		alphaTween.Kill();
		// Cleared so the next OnEnable builds a fresh tween that picks up any changed range,
		// duration or ease.
		alphaTween = null;
	}
}
