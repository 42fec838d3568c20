using UnityEngine;
using Xunit;

// Narrative and tutorials as the player meets them in a match: the first tutorial's banner and pointer until an array is
// built, its flag kept in the save; match 2's phone call answered, spoken, dismissed, then the rest of its block;
// the broken chain's tutorial, started by a salvage that cuts the chain and ended by a pulsar that joins it again.
public class NarrativeTests : GameTest
{
	// Match 2 started from operations with an array equipped, match 1 completed by the dev key, the first tutorials and these flags set.
	PlayerDataManager StartMatchTwo(params FlagType[] flags)
	{
		ReachOperations();
		PlayerDataManager pdm = Singleton<PlayerDataManager>.Instance;
		pdm.EquipEdcArrayInSlot(12, 0);
		pdm.SetFlag(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE); // no tutorial banner holds the block's text back
		pdm.SetFlag(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE);
		foreach (FlagType flag in flags) {
			pdm.SetFlag(flag);
		}
		Play("key C", "wait 2", "tap TextMessageNotification(Clone)", "wait 2", "tap TextMessageNotification(Clone)", "wait 2");
		Singleton<MatchManager>.Unload(); // the one the dev key's completion made outside a match, which match 2's own would give way to
		Play("tap 2-1", "wait 1", "tap Bg/Start");
		return pdm;
	}

	[Fact]
	public void TheArrayTutorialPointsAtAGridThenAtTheArrayAndEndsWhenOneIsBuiltItsFlagSaved()
	{
		ReachOperations();
		Singleton<PlayerDataManager>.Instance.EquipEdcArrayInSlot(12, 0);
		Play("tap 1-1", "wait 1", "tap Bg/Start", "wait 10"); // the opening message gone, the tutorials checked at 7 s
		Assert.Contains("TutorialNotification(Clone)/Text: Tap a grid next to a pulsar to build an array.", Play("show"));
		TutorialPointer pointer = Object.FindObjectOfType<TutorialPointer>();
		Vector3 grid = Camera.main.WorldToScreenPoint(GameObject.Find("grid 2").transform.position);
		Assert.Equal(new Vector3(grid.x, grid.y + 128f, 0f), pointer.transform.position); // over grid 2

		Play("click 685 361", "wait 1.5"); // grid 1: the arrays' panel opens, the pointer goes to its array
		Assert.Contains(pointer.transform, GameObject.Find("EdcArrayButton(Clone)").GetComponentsInChildren<Transform>());
		Assert.Contains("TutorialNotification(Clone)/Text: Well done.", Play("tap Pulse Cannon", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "show"));
		Assert.True(pointer == null);

		Play("tap Pause", "tap Quit", "wait 3");
		Launch();
		Assert.True(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE));
	}

	[Fact]
	public void MatchTwosCallIsAnsweredSpeaksItsLinesAndOnceDismissedItsBlockGoesOnWithATextMessage()
	{
		StartMatchTwo();
		Assert.Contains("PopupPhoneCallIncoming(Clone)/Character: Eunomia", Play("wait 3", "show"));

		Assert.Contains("PopupPhoneCall(Clone)/Message: Can you hear me? This is Eunomia", Play("tap Answer", "wait 0.5", "show"));
		Assert.Contains("PopupPhoneCall(Clone)/Message: The Navitas here lock onto your arrays.", Play("wait 4", "show"));
		string shown = Play("wait 8", "show");
		Assert.Contains("PopupPhoneCall(Clone)/Message: Call ended", shown);
		Assert.Contains("PopupPhoneCall(Clone)/Close/Label: Dismiss", shown);

		shown = Play("tap Dismiss", "wait 1", "show");
		Assert.DoesNotContain("PopupPhoneCall", shown);
		Assert.Contains("TextMessageNotification(Clone)/Text: That was Eunomia. You can trust her.", shown);
	}

	[Fact]
	public void ASalvagedPulsarThatBreaksTheChainStartsItsTutorialAndAPulsarThatJoinsItAgainEndsIt()
	{
		PlayerDataManager pdm = StartMatchTwo(FlagType.TUTORIAL_BUILD_PULSAR_COMPLETE, FlagType.DEADBOLT_INTRO);
		Play("wait 4", "tap Answer", "wait 13", "tap Dismiss", "wait 8");
		Play("tap CreatePulsarButton", "wait 0.5", "click 808 462", "wait 2", "tap CreatePulsarButton", "wait 0.5", "click 1032 417", "wait 2");
		Assert.Contains("Text: Your chain is broken!", Play("click 804 520", "wait 1", "hold Salvage 1", "show")); // the pulsar between Point Zero and the other

		string shown = Play("wait 4", "tap CreatePulsarButton", "wait 0.5", "click 647 208", "wait 1", "show"); // a pulsar in its place
		Assert.Contains("TutorialNotification(Clone)/Text: Fixed.", shown);
		Assert.True(pdm.FlagIsSet(FlagType.TUTORIAL_FIX_BROKEN_CHAIN_COMPLETE));
	}

	[Fact]
	public void AQueuedTutorialNotificationWhoseTutorialIsNotRunningIsDroppedAndTheNextOneShowsAndGoes()
	{
		Launch();
		var queued = new Notification[3];
		for (int i = 0; i < 3; i++) {
			queued[i] = Object.Instantiate(Resources.Load("TutorialNotification") as GameObject).GetComponent<Notification>();
			queued[i].tutorialId = 5; // no tutorial runs
			Singleton<NotificationManager>.Instance.ShowNotification(queued[i], 0.5f, 2f, i == 1);
		}
		Play("wait 3.5"); // the first down, shown two seconds, up
		Assert.True(queued[1] == null && queued[2].gameObject.activeSelf);
		Play("wait 3");
		Assert.True(queued[2] == null);
	}
}
