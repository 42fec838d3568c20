/*
 * Runs the AR intro overlay: a full-screen static effect, a signal text and an animated
 * instruction panel that DOTween fades over two seconds. OnEnable makes everything opaque, starts
 * the instruction animation and registers HandleCalibrated with MetaioManager. A calibration or
 * FadeOutStatic fades the static, the text and the still-active instruction out, and then
 * deactivates the static object. FadeInStatic reverses the fade. HideArInstructionAndKillTweens
 * stops the stored instruction tweens and hides the panel. Update also lets the arrow keys rotate
 * the main camera.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ARNarrativeIntroHud : MonoBehaviour
{
	public GameObject screenStatic;

	public tk2dBaseSprite arInstructionBg;

	public tk2dSpriteAnimator arInstructionAnimation;

	public NuncioOffscreenIndicator nuncioOffscreenIndicator;

	public tk2dTextMesh signalText;

	private tk2dCamera mCamera;

	private Tween tweenInstructionOnCalibrated;

	private Tween tweenInstructionOnFadeIn;

	private Tween tweenInstructionOnFadeOut;

	protected virtual void Awake()
	{
		LocateObjects();
	}

	protected virtual void LocateObjects()
	{
		// The tk2dCamera must sit on this same GameObject; it is handed to the offscreen indicator
		// before the check.
		mCamera = gameObject.GetComponent<tk2dCamera>();
		nuncioOffscreenIndicator.SetCamera(mCamera);
		if (mCamera == null)
		{
			Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
		}
	}

	public void Start()
	{
	}

	private void CleanupSelf()
	{
		Destroy(gameObject);
	}

	private void Update()
	{
		// Rotation is in degrees per second scaled by frame time: at 30 fps each held frame adds 2
		// degrees. Right-multiplying applies pitch (up/down) and yaw (left/right) in the camera's
		// local space.
		float rotationSpeed = 60f;
		if (Input.GetKey(KeyCode.UpArrow))
		{
			Camera.main.transform.rotation *= Quaternion.Euler(rotationSpeed * Time.deltaTime, 0f, 0f);
		}
		if (Input.GetKey(KeyCode.DownArrow))
		{
			Camera.main.transform.rotation *= Quaternion.Euler((0f - rotationSpeed) * Time.deltaTime, 0f, 0f);
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			Camera.main.transform.rotation *= Quaternion.Euler(0f, rotationSpeed * Time.deltaTime, 0f);
		}
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			Camera.main.transform.rotation *= Quaternion.Euler(0f, (0f - rotationSpeed) * Time.deltaTime, 0f);
		}
	}

	public void OnEnable()
	{
		MetaioManager.RegisterCalibrateHandler(HandleCalibrated);
		screenStatic.gameObject.SetActive(true);
		screenStatic.GetComponent<Renderer>().material.SetFloat("_Alpha", 1f);
		signalText.text = Localization.Get("ArStaticBoostText");
		arInstructionBg.gameObject.SetActive(true);
		arInstructionBg.SetAlpha(1f);
		arInstructionAnimation.GetComponent<tk2dBaseSprite>().SetAlpha(1f);
		arInstructionAnimation.Play("ArInstruction");
	}

	private void OnDisable()
	{
		if (arInstructionAnimation.IsPlaying("ArInstruction"))
		{
			arInstructionAnimation.Stop();
		}
		// Unregistering here pairs with the registration in OnEnable, so a disabled HUD receives
		// no calibration callbacks.
		MetaioManager.UnregisterCalibrateHandler(HandleCalibrated);
	}

	private void HandleCalibrated()
	{
		// The instruction fades only while its background is active; once
		// HideArInstructionAndKillTweens has hidden it, only the static and text fade.
		if (arInstructionBg.gameObject.activeInHierarchy)
		{
			tk2dBaseSprite arAnimationSprite = arInstructionAnimation.GetComponent<tk2dBaseSprite>();
			DOTween.To(() => arAnimationSprite.color, delegate(Color x)
			{
				arAnimationSprite.color = x;
			}, new Color(1f, 1f, 1f, 0f), 2f);
			// Only the background tween is kept in a field for later killing; the animation-sprite
			// tween runs untracked.
			tweenInstructionOnCalibrated = DOTween.To(() => arInstructionBg.color, delegate(Color x)
			{
				arInstructionBg.color = x;
			}, new Color(1f, 1f, 1f, 0f), 2f);
		}
		// The getter always returns 1, so the shader _Alpha runs from 1 to 0 whatever its current
		// value; on completion the static object is deactivated.
		DOTween.To(() => 1f, delegate(float x)
		{
			screenStatic.GetComponent<Renderer>().material.SetFloat("_Alpha", x);
		}, 0f, 2f).OnComplete(FadeOutComplete);
		DOTween.To(() => signalText.color, delegate(Color x)
		{
			signalText.color = x;
		}, MatchColors.ClandestineCyanClear, 2f);
	}

	public void FadeInStatic()
	{
		if (arInstructionBg.gameObject.activeInHierarchy)
		{
			tk2dBaseSprite arAnimationSprite = arInstructionAnimation.GetComponent<tk2dBaseSprite>();
			DOTween.To(() => arAnimationSprite.color, delegate(Color x)
			{
				arAnimationSprite.color = x;
			}, new Color(1f, 1f, 1f), 2f);
			tweenInstructionOnFadeIn = DOTween.To(() => arInstructionBg.color, delegate(Color x)
			{
				arInstructionBg.color = x;
			}, new Color(1f, 1f, 1f), 2f);
		}
		// The static must be reactivated first, since a finished fade-out deactivated it, and its
		// alpha then tweens from 0 to 1.
		screenStatic.SetActive(true);
		DOTween.To(() => 0f, delegate(float x)
		{
			screenStatic.GetComponent<Renderer>().material.SetFloat("_Alpha", x);
		}, 1f, 2f);
		DOTween.To(() => signalText.color, delegate(Color x)
		{
			signalText.color = x;
		}, MatchColors.ClandestineCyan, 2f);
	}

	public void FadeOutStatic()
	{
		if (arInstructionBg.gameObject.activeInHierarchy)
		{
			tk2dBaseSprite arAnimationSprite = arInstructionAnimation.GetComponent<tk2dBaseSprite>();
			DOTween.To(() => arAnimationSprite.color, delegate(Color x)
			{
				arAnimationSprite.color = x;
			}, new Color(1f, 1f, 1f, 0f), 2f);
			tweenInstructionOnFadeOut = DOTween.To(() => arInstructionBg.color, delegate(Color x)
			{
				arInstructionBg.color = x;
			}, new Color(1f, 1f, 1f, 0f), 2f);
		}
		DOTween.To(() => 1f, delegate(float x)
		{
			screenStatic.GetComponent<Renderer>().material.SetFloat("_Alpha", x);
		}, 0f, 2f).OnComplete(FadeOutComplete);
		DOTween.To(() => signalText.color, delegate(Color x)
		{
			signalText.color = x;
		}, MatchColors.ClandestineCyanClear, 2f);
	}

	private void FadeOutComplete()
	{
		screenStatic.gameObject.SetActive(false);
	}

	public void HideArInstructionAndKillTweens()
	{
		// Killing these stops a running fade from changing the background after it has been
		// hidden; the static and text tweens keep running.
		tweenInstructionOnCalibrated.Kill();
		tweenInstructionOnFadeIn.Kill();
		tweenInstructionOnFadeOut.Kill();
		arInstructionAnimation.Stop();
		arInstructionBg.gameObject.SetActive(false);
	}

	protected virtual void OnDestroy()
	{
	}
}
