using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Progression on the operations map, driven as the player drives it: the dev key C completes the current match, the next
// unlocks with its narrative block and popups, through to the end of the campaign; the stats popup and back to the save slots.
public class ProgressionTests : GameTest
{
	// Taps through the text messages and popups on screen; returns what was shown meanwhile.
	string TapThrough()
	{
		string seen = "";
		for (string shown = Play("wait 2", "show"); shown.Contains("TextMessageNotification(Clone)") || shown.Contains("/Continue"); shown = Play("wait 2", "show")) {
			seen += shown;
			Play(shown.Contains("TextMessageNotification(Clone)") ? "tap TextMessageNotification(Clone)" : "tap Continue");
		}
		return seen;
	}

	[Fact]
	public void CompletingMatchOneUnlocksMatchTwoWithItsBlockKeptAfterARelaunchThenStatsAndBackToTheSaveSlots()
	{
		ReachOperations();
		string shown = Play("key C", "wait 2", "show");
		Assert.Contains("TextMessageNotification(Clone)/Text: A second portal is opening. Operation 2 is on your map.", shown);
		Assert.Contains("MatchSelectButton(Clone)/Label: 2-1", shown);

		// As Match.ShowMatchResults opens it after the win; the array models belong to the Operations prefab, given here.
		Operations.Instance.edcArrayModels = new[] { new GameObject("LockedModel"), null, new GameObject("ArcLanceModel") };
		Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupArrayUnlocked>(new PopupDataArrayUnlocked(Singleton<DefDataManager>.Instance.GetEdcArrayDef(2)), true, 0.9f);
		Assert.Contains("PopupArrayUnlocked(Clone)/Details: Arc Lance unlocked!", Play("show"));

		Launch();
		Assert.Contains("MatchSelectButton(Clone)/Label: 2-1", Play("tap StartGame", "wait 1", "tap SaveSlot1", "wait 8", "show"));
		Assert.Contains("PopupGameStats(Clone)/Scroll/Names: AE earned AE spent Time played", Play("tap Stats", "wait 1", "show"));
		Play("tap Close", "tap Back", "wait 3");
		Assert.Equal(GameStateType.SaveSlotSelect, GameStateMachine.Instance.currentStateType);
	}

	[Fact]
	public void CompletingTheLastMatchPlaysTheVideosThenTheStoryPopupThenTheDifficultyDialog()
	{
		ReachOperations();
		var logs = new List<string>();
		System.Action<string, LogType> record = (message, type) => logs.Add(message);
		UnityEngine.Debug.onLog += record;
		try {
			string seen = "";
			for (int match = 1; match < 9; match++) {
				Play("key C");
				seen += TapThrough();
			}
			Assert.Contains("PopupReconAbilityUnlocked(Clone)/Title: Scan", seen); // after match 3
			Assert.Contains("PopupReconAbilityUnlocked(Clone)/Title: Pulse", seen); // after match 7
			Assert.Contains("VideoPlayer: playing Movies/clandestine2.mp4", logs); // once the Ecos' last match unlocks
			Assert.Contains("TextMessageNotification(Clone)/Text: Did you see that?", seen);

			string shown = Play("key C", "wait 2", "tap TextMessageNotification(Clone)", "wait 2", "show");
			Assert.Contains("VideoPlayer: playing Movies/clandestine3.mp4", logs);
			Assert.Contains("PopupStoryInfo(Clone)/Title: The end", shown);
			shown = Play("tap Continue", "wait 2", "tap TextMessageNotification(Clone)", "wait 2", "show");
			Assert.Contains("DialogOneButton(Clone)/Dialog/Text: New difficulty modes are unlocked!", shown);
			Assert.True(Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.END_OF_GAME_COMPLETE));
		} finally {
			UnityEngine.Debug.onLog -= record;
		}
	}
}
