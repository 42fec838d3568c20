using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Boot to the title and the save slots, driven as the player drives them: typed acts through the host.
public class TitleTests : GameTest
{
	[Fact]
	public void AFreshLaunchShowsTheTitleAndStartTakesTheFirstSlotIntoTheNewGame()
	{
		string title = Launch();
		Assert.Contains("state SaveSlotSelectState", title);
		Assert.Contains("button tk2dCameraTitleScreen(Clone)/StartGame", title);
		Assert.Contains("button tk2dCameraTitleScreen(Clone)/Music (on)", title);
		Assert.DoesNotContain("GameCenter", title); // the desktop Game Center manager hides its button
		Assert.Equal(45.5017f, LocationService.Instance.deviceLLA.x, 3);
		Assert.NotEmpty(Singleton<DefDataManager>.Instance.GetMissionDefs());

		Play("tap StartGame", "wait 10");
		PlayerDataManager pdm = Singleton<PlayerDataManager>.Instance;
		Assert.True(pdm.SaveFileHasBeenUsed(0) && !pdm.SaveFileHasBeenUsed(1));
		Assert.True(pdm.FlagIsSet(FlagType.INTRO_CLANDESTINE_VIDEO)); // DeviceBeingHackedState played the video
		Assert.Equal(GameStateType.MapDownload, GameStateMachine.Instance.currentStateType);
	}

	[Fact]
	public void MusicAndSoundTurnedOffOnTheTitleStayOffAfterARestart()
	{
		Launch();
		Play("tap Music", "tap Sound");
		Assert.True(File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "clandestine_save_bak.cas")));

		string title = Launch();
		Assert.Contains("Music (off)", title);
		Assert.Contains("Sound (off)", title);
		Assert.False(Singleton<PlayerDataManager>.Instance.musicEnabled);
	}

	[Fact]
	public void TheSaveSlotPopupKeepsTheLanguageChosenAndResetsASlotOnlyOnYes()
	{
		Launch();
		Play("tap StartGame", "wait 10");
		Launch();
		string slots = Play("tap StartGame", "wait 1", "tap ChangeLanguageButton", "show");
		Assert.Contains("SaveSlot2/Unused/Label: Nouvelle partie", slots);
		Assert.Equal(Language.French, Singleton<PlayerDataManager>.Instance.GetLanguage());

		Launch();
		slots = Play("tap StartGame", "wait 1", "tap SaveSlot1/Used/Reset", "tap ButtonOne", "show");
		Assert.Contains("Bg/Heading: Choisissez une sauvegarde", slots);
		Assert.Contains("SaveSlot1/Used/Slot: #1", slots);
		slots = Play("tap SaveSlot1/Used/Reset", "tap ButtonTwo", "show");
		Assert.Contains("SaveSlot1/Unused/Label", slots);

		Launch();
		Assert.False(Singleton<PlayerDataManager>.Instance.anySaveFileHasBeenUsed);
		Localization.language = "English";
	}

	[Fact]
	public void AQueuedPopupShownOverAnotherTakesItsPlace()
	{
		Launch();
		PopupManager popups = Singleton<PopupManager>.Instance;
		popups.Enqueue(new PopupDataCredits());
		popups.Enqueue(new PopupDataCredits());
		popups.ShowNextInQueue();
		popups.ShowNextInQueue();
		Assert.Single(Regex.Matches(Play("wait 0.1", "show"), "PopupCredits\\(Clone\\)/Close"));
	}
}
