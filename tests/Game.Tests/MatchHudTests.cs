using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Match 1 through its HUD: pulsars placed and refused, pause (resume, restart, quit), the game-over popup.
public class MatchHudTests : GameTest
{
	// Point Zero shows at 640 361; a click lands a pulsar 65 pixels above the touch.
	void StartMatch(params int[] moreArrays)
	{
		ReachOperations();
		PlayerDataManager pdm = Singleton<PlayerDataManager>.Instance;
		pdm.EquipEdcArrayInSlot(12, 0);
		for (int i = 0; i < moreArrays.Length; i++) {
			pdm.EquipEdcArrayInSlot(moreArrays[i], i + 1);
		}
		pdm.SetFlag(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE); // the pulsar tutorials seen: the button is up and places at once
		pdm.SetFlag(FlagType.TUTORIAL_BUILD_PULSAR_COMPLETE);
		Play("tap 1-1", "wait 1", "tap Bg/Start", "wait 3");
	}

	static string Text(string shown, string name)
	{
		return Regex.Match(shown, name + ": (.*)").Groups[1].Value;
	}

	[Fact]
	public void APulsarTouchingTheChainCostsItsEnergyAndRaisesSupplyAndIsRefusedElsewhereOrUnpaid()
	{
		StartMatch();
		string shown = Play("tap CreatePulsarButton", "show");
		Assert.Equal("Tap the map to place a pulsar", Text(shown, "PlacementLabel"));
		Assert.Equal("150/200", Text(shown, "AuricEnergy/Caption"));
		shown = Play("click 760 300", "wait 0.5", "show");
		Assert.Equal("110/200", Text(shown, "AuricEnergy/Caption"));
		Assert.Equal("10/200", Text(shown, "Supply/Caption"));
		Assert.DoesNotContain("PlacementLabel", shown);
		Assert.True(PoolManager.PulsarPool[0].isPowered);

		shown = Play("key Z", "click 1200 100", "show"); // far from the chain
		Assert.Equal("110/200", Text(shown, "AuricEnergy/Caption"));
		Assert.Single(PoolManager.PulsarPool);

		shown = Play("click 640 460", "wait 0.5", "key Z", "click 640 200", "wait 0.5", "key Z", "click 870 300", "show"); // placing goes on after a refusal
		Assert.Equal("30/200", Text(shown, "AuricEnergy/Caption"));
		Assert.Equal("30/200", Text(shown, "Supply/Caption"));
		Assert.Equal("Not enough auric energy", Text(shown, "Reminder"));
		Assert.Equal(3, PoolManager.PulsarPool.Count);
	}

	[Fact]
	public void AnArrayTheEnergyCannotPayIsGreyedInThePanelAndPressableAgainOnceItCanAndARewardLabelRisesEachTime()
	{
		StartMatch(4); // the Mender (70) beside the Pulse Cannon (60)
		Match match = Singleton<Match>.Instance;
		Play("click 685 361", "wait 1.5"); // grid 1: the arrays' panel
		match.ModifyAuricEnergy(65 - match.curAuricEnergy);
		Play("tap Pulse Cannon", "wait 0.5");
		EdcArrayButton mender = System.Linq.Enumerable.Single(Object.FindObjectsOfType<EdcArrayButton>(), b => b.edcArrayDef.defId == 4);
		Assert.False(mender.upDownButton.enabled);
		match.ModifyAuricEnergy(20);
		Assert.True(mender.upDownButton.enabled);

		for (int i = 0; i < 2; i++) { // the second label from the pool
			match.DisplayRewardLabel(Vector3.zero, 5);
			FloatingDeltaText label = Object.FindObjectOfType<FloatingDeltaText>();
			Play("wait 0.1");
			float y = label.transform.position.y;
			Play("wait 1");
			Assert.True(label.transform.position.y > y + 1f);
			Play("wait 2");
		}
	}

	[Fact]
	public void PauseStopsTheClockAndResumesRestartsOrQuits()
	{
		StartMatch();
		string paused = Play("tap Pause", "show");
		Assert.Equal("Destroy the portal. Keep the Point Zero Pulsar alive.", Text(paused, "DialogThreeButtons\\(Clone\\)/Dialog/Text"));
		Assert.Equal(Text(paused, "MissionTime"), Text(Play("wait 3", "show"), "MissionTime"));
		string resumed = Play("tap Resume", "wait 2", "show");
		Assert.DoesNotContain("DialogThreeButtons", resumed);
		Assert.NotEqual(Text(paused, "MissionTime"), Text(resumed, "MissionTime"));

		Play("key Z", "click 760 300", "tap Pause", "tap Restart", "wait 1");
		string restarted = Play("show");
		Assert.Equal("150/200", Text(restarted, "AuricEnergy/Caption"));
		Assert.Equal("0/200", Text(restarted, "Supply/Caption"));
		Assert.Empty(PoolManager.PulsarPool);
		Assert.NotEqual(Text(restarted, "MissionTime"), Text(Play("wait 2", "show"), "MissionTime"));

		Play("tap Pause", "tap Quit", "wait 3");
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);
	}

	[Fact]
	public void TheGameOverPopupTalliesALossAndAWinAndItsButtonsRestartOrLeave()
	{
		StartMatch();
		PointZeroPulsar pointZero = Singleton<MatchManager>.Instance.PointZeroPulsar;
		pointZero.TakeDamage(pointZero.maxHp * 10); // as the Navitas and the bomb do
		string lost = Play("wait 4", "tap PopupGameOver(Clone)/Bg", "show");
		Assert.Equal("Mission failed", Text(lost, "PopupGameOver\\(Clone\\)/Title"));
		Assert.Equal("Navitas killed: 0", Text(lost, "NavitaKilled"));

		Play("tap ButtonRestart", "wait 1");
		Assert.True(Singleton<Match>.Instance.matchRunning);
		foreach (NavitaPortal portal in Singleton<MatchManager>.Instance.Portals) {
			portal.TakeDamage(portal.maxHp * 10); // as the arrays do
		}
		// a first win: the portal's and the win's text messages, the array unlocked over the popup
		string won = Play("wait 5", "tap TextMessageNotification(Clone)", "wait 3", "tap TextMessageNotification(Clone)", "wait 3", "tap Continue", "wait 1", "tap PopupGameOver(Clone)/Bg", "show");
		Assert.Equal("Mission complete", Text(won, "PopupGameOver\\(Clone\\)/Title"));
		Assert.Equal("100", Text(won, "CompletionNanosValue"));
		Assert.Equal(Singleton<PlayerDataManager>.Instance.curNanos.ToString(), Text(won, "CurrentNanosValue"));

		Play("tap ButtonOperations", "wait 3");
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);
	}
}
