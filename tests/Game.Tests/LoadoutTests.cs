using Xunit;

// The loadout and upgrade popups of the operations map, driven as the player drives them: typed acts through the host.
public class LoadoutTests : GameTest
{
	// Operations after match 1 (a second array and slot), relaunched so that the HUD shows its loadout button; the loadout opened.
	string OpenLoadout()
	{
		ReachOperations();
		Play("key C", "wait 3");
		return Relaunch("tap EditLoadout", "wait 1", "show");
	}

	string Relaunch(params string[] acts)
	{
		Launch();
		Play("tap StartGame", "wait 1", "tap SaveSlot1", "wait 8");
		return Play(acts);
	}

	[Fact]
	public void ArraysEquippedUnequippedAndSwappedInTheLoadoutStayAfterARestart()
	{
		Assert.Contains("Details/Name: Arc Lance", OpenLoadout()); // the array just unlocked is selected
		string shown = Play("tap Equip", "show");
		Assert.Contains("ArrayLoadoutSlot(Clone)/Name: Arc Lance", shown);
		Assert.Contains("Equip/Label: Unequip", shown);
		shown = Play("tap Equip", "show");
		Assert.DoesNotContain("ArrayLoadoutSlot(Clone)/Name", shown);
		Assert.Equal(-1, Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefIds()[0]);
		Play("tap Equip", "tap Left", "tap Equip", "tap Close");

		shown = Relaunch("tap EditLoadout", "wait 1", "show");
		Assert.Equal(new[] { 2, 12, -1, -1 }, Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefIds());
		Assert.Contains("ArrayLoadoutSlot(Clone)/Name: Pulse Cannon", shown);

		Play("tap Close", "key C", "wait 3", "tap EditLoadout", "wait 1", "tap Equip", "tap ArrayLoadoutSlot(Clone)", "tap Close");
		Assert.Equal(new[] { 4, 12, -1, -1 }, Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefIds()); // Mender swapped in
	}

	[Fact]
	public void AnUpgradeBoughtWithNanosIsSavedAndItsResetRefundsThreeQuarters()
	{
		OpenLoadout();
		Singleton<PlayerDataManager>.Instance.AwardNanos(150);
		Play("tap Upgrade", "wait 1", "tap Track1/Buy", "wait 1");
		Assert.Equal(50, Singleton<PlayerDataManager>.Instance.curNanos);

		string shown = Relaunch("tap EditLoadout", "wait 1", "tap Upgrade", "tap Right", "wait 1", "show");
		Assert.Contains("Details/Name: Arc Lance", shown);
		Assert.Contains("Track1/Buy/Cost: 150", shown); // level 1 bought, level 2 next
		Assert.Contains("PopupArrayUpgrade(Clone)/Nanos: 50", shown);

		shown = Play("tap Reset", "show");
		Assert.Contains("Reset all upgrades and get back 75 nanos?", shown);
		shown = Play("tap ButtonTwo", "wait 1", "show");
		Assert.Contains("Track1/Buy/Cost: 100", shown);
		Assert.Equal(125, Singleton<PlayerDataManager>.Instance.curNanos);
		Assert.Equal(0, Singleton<DefDataManager>.Instance.GetEdcArrayDef(2).GetEdcArrayUpgradeDefs()[0].edcArrayUpgradeData.numPurchased);
	}
}
