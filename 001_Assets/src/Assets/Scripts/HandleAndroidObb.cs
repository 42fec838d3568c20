using UnityEngine;

// Lets the game start once its data is on the device. No expansion (.obb) file exists on this platform,
// so the game starts at once: in Start, after Startup.Awake has subscribed.
public class HandleAndroidObb : MonoBehaviour
{
	public static event System.Action OnStartGame;

	private void Start()
	{
		System.Action startGame = OnStartGame;
		OnStartGame = null;
		if (startGame != null)
		{
			startGame();
		}
	}
}
