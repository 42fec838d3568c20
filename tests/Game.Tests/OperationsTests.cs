using System.Linq;
using Xunit;

// The operations map as the player drives it: a match's panel and its start rule, and the full-game gate.
public class OperationsTests : GameTest
{
	[Fact]
	public void TheMatchPanelStartsOnlyWithAnArrayEquipped()
	{
		ReachOperations();
		string panel = Play("tap 1-1", "wait 1", "show");
		Assert.Contains("MatchSelectedPanel(Clone)/Bg/Objectives/Text: Destroy the portal.", panel);
		Assert.Contains("Bg/Title: COMMAND CENTER - Mission 1-1 Not completed", panel);

		string shown = Play("tap Bg/Start", "wait 1", "show");
		Assert.Contains("Text: Equip an array before you start: tap Edit loadout.", shown);
		Assert.DoesNotContain("Equip an array", Play("wait 5", "show")); // shown five seconds
		Assert.Equal(GameStateType.Operations, GameStateMachine.Instance.currentStateType);
		Assert.DoesNotContain("MatchSelectedPanel", Play("tap MatchSelectedPanel(Clone)/Bg/Close", "wait 1", "show"));

		Singleton<PlayerDataManager>.Instance.EquipEdcArrayInSlot(12, 0);
		Play("tap 1-1", "wait 1", "tap Bg/Start", "wait 3");
		Assert.Equal(GameStateType.Tactical, GameStateMachine.Instance.currentStateType);
		Assert.Equal(1, GameStateMachine.Instance.matchDef.defId);
	}

	[Fact]
	public void TheFullGameOfferAnswersUnpaidAndMatchFiveStaysLocked()
	{
		ReachOperations();
		Play("key C", "key C", "key C", "key C", "key C", "wait 1");
		Assert.True(Singleton<PlayerDataManager>.Instance.GetMatchData(5).isUnlocked);
		string offer = Play("tap 5-1", "show");
		Assert.Contains("Dialog/Text: Unlock the full game to play the next missions.", offer);
		Assert.DoesNotContain("DialogTwoButtons", Play("tap ButtonOne", "show")); // not now

		string waiting = Play("tap 5-1", "tap ButtonTwo", "wait 0.5", "show");
		Assert.Contains("DialogWaitingForSomething(Clone)/Dialog/Text: Waiting for the store", waiting);
		Assert.DoesNotContain("DialogWaitingForSomething", Play("wait 1", "show"));
		Assert.False(Singleton<IapManager>.Instance.ItemOwned(IapManager.FULL_GAME_UNLOCK_ITEM_ID));
		Assert.Contains("Unlock the full game", Play("tap 5-1", "show"));
		Assert.DoesNotContain("MatchSelectedPanel", Play("show"));
	}
}
