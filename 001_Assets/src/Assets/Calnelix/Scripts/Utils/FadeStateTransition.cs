/*
 * Runs a state-machine transition as a full-screen black sprite whose alpha fades over a set
 * duration. Initialize must run before Enter or Exit: it creates the sprite once, keeps it across
 * scene loads, and builds two paused, reusable alpha tweens. Enter clears notifications and shows
 * opaque black. Half a second later, through the runner, it fades to clear, hides the sprite and
 * calls the enter callback. Exit fades from clear to black, calls the exit callback and leaves the
 * sprite showing.
 */
using UnityEngine;
using DG.Tweening;

public class FadeStateTransition : ITransition {

	System.Action OnEnterComplete;
	System.Action OnExitComplete;

	Tween fadeFromBlackToClear;
	Tween fadeFromClearToBlack;
	tk2dSlicedSprite fadeSprite;

	float duration = 2.0f;
	StateMachine runner;

	public FadeStateTransition(float fadeDuration) {
		duration = fadeDuration;
	}

	public void Initialize(StateMachine runner, System.Action onEnterComplete, System.Action onExitComplete) {
		this.runner = runner;
		OnEnterComplete = onEnterComplete;
		OnExitComplete = onExitComplete;

		tk2dCamera cam = tk2dCamera.Instance;

		if (fadeSprite == null) {
			GameObject fadeSpriteGO = GameObject.Instantiate(Resources.Load("DialogDarknessOverlay") as GameObject) as GameObject;
			GameObject.DontDestroyOnLoad(fadeSpriteGO);
			fadeSpriteGO.name = "FadeQuad";
			fadeSprite = fadeSpriteGO.GetComponent<tk2dSlicedSprite>();
			// The sprite is 4 units larger than the screen extents and shifted by -2, so it
			// overlaps every edge.
			fadeSprite.dimensions = new Vector2(cam.ScreenExtents.width  + 4, cam.ScreenExtents.height  + 4);
			fadeSprite.SortingOrder = -5;
			fadeSprite.transform.position = new Vector3(-2.0f,-2.0f,-1.0f);
			fadeSprite.color = Color.black;
			fadeSprite.gameObject.SetActive(false);
		}

		// The getter is a constant, so every run starts from 1 whatever the current alpha is.
		// SetAutoKill(false) lets Restart replay the tween.
		fadeFromBlackToClear = DOTween.To(() => 1.0f, x => setColor(x) , 0.0f, duration).OnComplete(fadeInComplete).SetEase(Ease.OutQuad).SetAutoKill(false).Pause();
		fadeFromClearToBlack = DOTween.To(() => 0.0f, x => setColor(x) , 1.0f, duration).OnComplete(fadeOutComplete).SetEase(Ease.OutQuad).SetAutoKill(false).Pause();

	}

	void setColor(float alpha) {
		Color col = fadeSprite.color;
		col.a = alpha;
		fadeSprite.color = col;
	}

	public virtual void Enter() {
		Singleton<NotificationManager>.Instance.ClearAllNotifications();
		fadeSprite.gameObject.SetActive(true);
		setColor(1.0f);
		runner.CallActionDelayed(beginFadeIn, 0.5f);
	}

	void beginFadeIn() {
		fadeFromBlackToClear.Restart(true);
	}

	void fadeInComplete() {
		fadeSprite.gameObject.SetActive(false);
		if (OnEnterComplete != null) {
			OnEnterComplete();
		}
	}

	public virtual void Exit() {
		fadeSprite.gameObject.SetActive(true);
		setColor(0.0f);
		fadeFromClearToBlack.Restart(true);
	}

	void fadeOutComplete() {
		if (OnExitComplete != null) {
			OnExitComplete();
		}
	}

}
