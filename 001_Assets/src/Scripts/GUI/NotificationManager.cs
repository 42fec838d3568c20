/*
 * Persistent queue that shows one notification at a time, sliding it down from above the top of
 * the screen and back up again. ShowNotification places the notification above the screen, then
 * either starts it at once or deactivates and queues it. When a notification's reverse tween ends,
 * it is destroyed and the next queued notification starts. Tutorial notifications are skipped if
 * their tutorial is no longer running, and FixedUpdate hides the current one when its tutorial
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class NotificationManager : PersistentSingleton<NotificationManager >
{
	/// <summary>
	/// Gap in world units left between the top of the screen and a lowered notification.
	/// </summary>
	private const float TOP_BUFFER_Y = 5f;
	
	private tk2dCamera mCamera;
	private Tween mNotificationTween;
	private Notification mCurNotification;
	private Queue<Notification> mNotificationQueue;

	public void SetNotificationDuration(float delay)
	{
		if (mCurNotification != null)
		{
			mCurNotification.CallActionDelayed(HideCurrentNotification, delay);
		}
	}

	public bool HasActiveNotifications()
	{
		return PlayingNotification() || !queueEmpty;
	}

	public bool PlayingNotification()
	{
		return mCurNotification != null;
	}

	public bool queueEmpty
	{
		get{
			return mNotificationQueue.Count == 0;
		}
	}


	public override void Awake()
	{	
		// Creates the queue, so Awake must run before any notification is shown.
		LocateObjects();
	}
	
	protected virtual void LocateObjects()
	{
		mCamera = tk2dCamera.Instance;		
		if(mCamera == null)
		{
			Debug.LogError("{0} -> tk2dCamera was not found in the scene, please create one", GetType().Name);
		}
		
		mNotificationQueue = new Queue<Notification>();
	}
	
	public void ClearAllNotifications()
	{
		if (mNotificationTween != null)
		{
			TweenStartBackwards();
		}
		foreach(Notification notification in GetComponentsInChildren<Notification>(true))
		{
			// Destroys every child notification, including inactive queued ones, except the one on
			// screen, which the reverse tween destroys.
			if (notification.uniqueId != mCurNotification.uniqueId)
			{
				Destroy(notification.gameObject);
			}
		}
		
		mNotificationQueue.Clear();
		this.StopDelayedActions();
	}

	public void ShowNotification(Notification notification, float tweenTime = 0.5f, float delayTime = 2.0f, bool isTutorial = false)
	{
		// Starts centred horizontally, one notification height above the top edge, at z -6.
		notification.gameObject.transform.position = new Vector3((mCamera.ScreenExtents.width - notification.Width)/2, mCamera.ScreenExtents.height+notification.Height, -6.0f);
		
		notification.transform.SetParent(transform);
		
		notification.isTutorial = isTutorial;
		notification.isValid = true;
		notification.delayTime = delayTime;
		notification.tweenTime = tweenTime;

		this.StopDelayedActions();
		
		if(mCurNotification == null)
		{
			StartNotificationDropdown (notification);
		}
		else
		{
			notification.gameObject.SetActive(false);
			mNotificationQueue.Enqueue(notification);
		}
	}

	private void StartNotificationDropdown(Notification notification)
	{
		if (notification == null)
		{
			return;
		}
		if(notification.isTutorial)
		{
			// A tutorial notification that is stale or marked invalid is made current only so that
			// TweenCompleteBackwards destroys it and moves on to the next in the queue.
			if(!Singleton<TutorialManager>.Instance.TutorialRunning() || !notification.isValid || notification.tutorialId != Singleton<TutorialManager>.Instance.CurrentlyRunningTutorialId())
			{
				mCurNotification = notification;
				TweenCompleteBackwards ();
				return;
			}
		}

		notification.gameObject.SetActive(true);
		
		if (mNotificationTween != null)
		{
			mNotificationTween.Kill();
		}
		// Lowers the notification by its height plus the buffer over tweenTime; auto-kill is off
		// so the same tween can be played backwards to raise it.
		mNotificationTween = DOTween.To(() => notification.transform.position.y,
									    x => notification.transform.SetPositionY(x), 
									    notification.transform.position.y - notification.Height - TOP_BUFFER_Y, 
										notification.tweenTime).SetAutoKill(false).OnComplete(TweenCompleteForwards);
		
		mCurNotification = notification;
	}
	
	private void TweenCompleteForwards()
	{
		// A delay of zero or less keeps the notification down until something hides it.
		if(mCurNotification.delayTime > 0.0f)
		{
			this.CallActionDelayed(TweenStartBackwards, mCurNotification.delayTime);
		}		
	}
	
	private void TweenStartBackwards()
	{
		mNotificationTween.PlayBackwards();
		// The rewind callback destroys the notification and starts the next queued one.
		mNotificationTween.OnRewind(TweenCompleteBackwards);
	}

	private void TweenCompleteBackwards()
	{
		Destroy(mCurNotification.gameObject);

		if(mNotificationQueue.Count > 0)
		{
			StartNotificationDropdown(mNotificationQueue.Dequeue());
		}
	}

	public void HideCurrentNotification()
	{
		// Hides Current Notification, whether tutorial or not
		this.StopDelayedActions();

		// Stops any sound still playing for the notification before it slides away.
		if (mCurNotification != null && mCurNotification.playSoundResult != null && mCurNotification.playSoundResult.ActingVariation != null) {
			mCurNotification.playSoundResult.ActingVariation.Stop ();
		}
		TweenStartBackwards();
	}

	public void HideCurrentTutorialNotifications()
	{
		if (mCurNotification != null && mCurNotification.isTutorial)
		{
			this.StopDelayedActions();
			TweenStartBackwards ();
		}
		// Queued tutorial notifications are only marked invalid; StartNotificationDropdown skips
		// them when their turn comes.
		foreach (Notification notification in mNotificationQueue)
		{
			if (notification.isTutorial)
			{
				notification.isValid = false;
			}
		}
	}

	private void FixedUpdate()
	{
		if(mCurNotification != null && mCurNotification.isTutorial)
		{
			// Checked every physics step, so a tutorial notification leaves once its tutorial is
			// no longer the running one.
			if(Singleton<TutorialManager>.Instance.CurrentlyRunningTutorialId() != mCurNotification.tutorialId)
			{
				HideCurrentNotification();
			}
		}
	}
}
