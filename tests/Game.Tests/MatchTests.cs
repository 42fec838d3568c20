using System.Linq;
using Xunit;

// Match 1 played as the player plays it: an array bought on Point Zero's grid kills the Navitas, a chain of pulsars reaches
// the portal, an array there with the portal focused destroys it, and the win unlocks the next match.
public class MatchTests : GameTest
{
	[Fact]
	public void AnArrayKillsTheNavitasAndTheFocusedPortalFallsToTheChainsArrayWhichWinsAndUnlocksMatchTwo()
	{
		ReachOperations();
		Singleton<PlayerDataManager>.Instance.EquipEdcArrayInSlot(12, 0);
		Play("tap 1-1", "wait 1", "tap Bg/Start", "wait 5");
		Match match = Singleton<Match>.Instance;
		Play("click 685 361", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "click 400 200", "wait 0.5");
		Assert.Equal((90, 3), (match.curAuricEnergy, match.curSupply));
		Play("wait 60");
		Assert.True(match.dataStats.ReadValue(GameStatType.NAVITA_KILLED) > 0);
		Assert.True(match.navitaNanosEarned > 0);

		Play(ChainToMatchOnesPortal);
		Assert.Equal(3, PoolManager.PulsarPool.Count(p => p.placed && p.isPowered));
		NavitaPortal portal = Singleton<MatchManager>.Instance.Portals[0];
		Assert.True(portal.IsVisible());
		Play("click 1130 636", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "click 1100 150", "wait 0.5", "click 635 604");
		Assert.True(portal.focused);
		Play("wait 60");
		Assert.True(portal.IsDead());
		Assert.False(match.matchRunning);

		Play("wait 12", "tap TextMessageNotification(Clone)", "wait 8", "tap Continue", "wait 10", "tap ButtonOperations", "wait 6");
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);
		Assert.True(Singleton<PlayerDataManager>.Instance.GetMatchData(2).isUnlocked);
		Assert.True(Singleton<PlayerDataManager>.Instance.curNanos > 100);
	}
}
