/*
 * Base class for notifications shown by the notification manager. On Awake, each notification
 * takes the next id from a static counter, starting at 0, and measures its width and height from
 * its layout bounds. The manager uses these values for placement and tweening.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Notification : MonoBehaviour
{
	public float Width { get; private set; }
	public float Height { get; private set; }

	public bool isValid = true;
	public bool isTutorial;
	public int tutorialId;
	public int uniqueId;
	public PlaySoundResult playSoundResult;

	public static int curUniqueId = 0;
	
	public tk2dUILayout layout;
	
	public float delayTime;
	public float tweenTime;
	
	private void Awake()
	{
		uniqueId = GetUniqueId();

		CalculateSize();
	}

	private static int GetUniqueId()
	{
		return curUniqueId++;
	}

	public void handleClicked ()
	{
		Singleton<NotificationManager>.Instance.HideCurrentNotification();
	}

	public void CalculateSize()
	{
		Vector3 max = layout.GetMaxBounds();
		Vector3 min = layout.GetMinBounds();
		
		Width = max.x - min.x;
		Height = max.y - min.y;	
	}
}
