/*
 * Runs the title screen. OnEnable and OnDisable pair every button and glitch-event subscription.
 * Start applies the saved settings, the language-specific start art and a layout fitted to the
 * screen. The buttons forward to player data, audio, achievements and the credits popup, while
 * starting the game is only raised as the OnStartGameClicked event for listeners. Pressing F2
 * spawns a sample text notification.
 */
using UnityEngine;

public class TitleScreen : MonoBehaviour
{
	public event System.Action OnStartGameClicked;
	
	public tk2dSprite bgSprite;
	public tk2dUIItem startGameButton;
	public tk2dUIUpDownButton startGameUpDownButton;
	public tk2dUIToggleButton toggleMusicButton;
	public tk2dUIToggleButton toggleSoundButton;
	public tk2dTextMesh confidentialityNoticeLabel;
	public tk2dUIItem gamecenterButton;
	public tk2dUIItem creditsButton;

	public GameObject glitchScreen;
	
	private void OnEnable()
	{
		startGameButton.OnClick += StartGameClicked;
		toggleMusicButton.OnToggle += OnMusicToggled;
		toggleSoundButton.OnToggle += OnSoundToggled;
		EventManager.OnTriggerGlitchiness += ToggleGlitchiness;
		gamecenterButton.OnClick += GameCenterClicked;
		creditsButton.OnClick += CreditsClicked;
	}
	
	private void OnDisable()
	{
		startGameButton.OnClick -= StartGameClicked;
		toggleMusicButton.OnToggle -= OnMusicToggled;
		toggleSoundButton.OnToggle -= OnSoundToggled;
		EventManager.OnTriggerGlitchiness -= ToggleGlitchiness;
		gamecenterButton.OnClick -= GameCenterClicked;
		creditsButton.OnClick -= CreditsClicked;
	}
	
	void StartGameClicked()
	{
		// With no listener attached, the click does nothing.
		if(OnStartGameClicked != null)
		{
			OnStartGameClicked();
		}
	}
	
	void ToggleGlitchiness(bool active)
	{
		glitchScreen.SetActive(active);
	}
	
	void OnMusicToggled(tk2dUIToggleButton button)
	{
		Singleton<PlayerDataManager>.Instance.musicEnabled = button.IsOn;
	}
	
	void OnSoundToggled(tk2dUIToggleButton button)
	{
		Singleton<PlayerDataManager>.Instance.soundEnabled = button.IsOn;
		// The click sound is played only when sound is being switched on.
		if(button.IsOn) {
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAndForget("ui_button_click", Singleton<AudioListenerMover>.Instance.gameObject.transform);
		}
	}

	public void GameCenterClicked()
	{
		GameCenterManagerBase.manager.ShowAchievements();
	}
	
	public void CreditsClicked()
	{
		Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupCredits>(new PopupDataCredits());
	}
	
	void Start ()
	{
		// Picks the start button's up-state sprite by language; every language except French gets
		// the English art.
		if(Singleton<PlayerDataManager>.Instance.GetLanguage() == Language.French)
		{
			startGameUpDownButton.upStateGO.GetComponent<tk2dSprite>().SetSprite("StartGame_french_up");
		}
		else
		{
			startGameUpDownButton.upStateGO.GetComponent<tk2dSprite>().SetSprite("StartGame_eng_up");
		}

		Rect cameraRect = tk2dCamera.Instance.ScreenExtents;
		// Stretches the background to the camera extents: a 1024-wide screen over a 512-wide
		// sprite gives an X scale of 2.
		bgSprite.SetScaleXY(cameraRect.width / bgSprite.GetWidth(), cameraRect.height / bgSprite.GetHeight());
		// Wraps the notice 4 units short of the screen width, divided by the label's own scale: a
		// 1024-wide screen at scale 2 gives 510.
		confidentialityNoticeLabel.wordWrapWidth = (int)((cameraRect.width - 4f) / confidentialityNoticeLabel.transform.localScale.x);
		
		toggleMusicButton.IsOn = Singleton<PlayerDataManager>.Instance.musicEnabled;
		toggleSoundButton.IsOn = Singleton<PlayerDataManager>.Instance.soundEnabled;
		ToggleGlitchiness(false);
		// The achievement button is shown only when the manager allows it.
		gamecenterButton.gameObject.SetActive(GameCenterManagerBase.manager.showAchievementButton);
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F2))
		{
			// Loads the notification prefab from Resources and shows it with a fixed multi-line
			// sample message.
			GameObject notification = Resources.Load("TextMessageAutoSizeNotification") as GameObject;
			GameObject notificationInstance = GameObject.Instantiate(notification) as GameObject;
			TextMessageAutoSizeNotification textAutoNotification = notificationInstance.GetComponent<TextMessageAutoSizeNotification>();
			textAutoNotification.SetMessage("Derpy McDerpington III", "This is a long message, with\na\nlot\nof\nline\nbreaks! And more text, if that's something you're into...maybe you are, and maybe you aren't. I don't really know you.");
			Singleton<NotificationManager>.Instance.ShowNotification(textAutoNotification, 0.5f, 5.0f, false);
		}
	}
}
