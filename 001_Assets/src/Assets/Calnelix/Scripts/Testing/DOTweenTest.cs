/*
 * On Space, moves every listed object to y = -3 over three seconds with DOTween. The first press
 * builds one tween per object, and later presses restart those tweens.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DOTweenTest : MonoBehaviour {

	public List<GameObject> tweenObjects = null;

	public List<Tween> mTweens;

	void Start () {
		mTweens = new List<Tween>();

		DOTween.Init();
		DOTween.defaultEaseType = Ease.Linear;
	}

	void Update () {

		if (Input.GetKeyDown(KeyCode.Space)) {
			for (int i = 0; i < tweenObjects.Count; i++) {
				// mTweens fills in list order, so tween i belongs to object i.
				if (i < mTweens.Count) {
					mTweens[i].Restart(true);
				} else {
					GameObject go = tweenObjects[i];
					Tween tween = go.transform.DOMoveY(-3.0f, 3f).SetAutoKill(false).OnComplete(TweenComplete);
					mTweens.Add(tween);
				}

			}
		}
	}

	void TweenComplete() {
	}

}
