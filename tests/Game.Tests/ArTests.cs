using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The AR view of match 1: the AR HUD after the AR button, the recon reticule turned with the compass heading and the device's
// tilt, the laser and its cooldown, the flashbangs; the out-of-range indicator's popup.
public class ArTests : GameTest
{
	void StartMatch()
	{
		ReachOperations();
		Singleton<PlayerDataManager>.Instance.EquipEdcArrayInSlot(12, 0);
		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.RECON_ABILITY_ONE_UNLOCKED); // as the win of match 3 sets it
		Play("tap 1-1", "wait 1", "tap Bg/Start", "wait 5");
	}

	[Fact]
	public void TheLaserHurtsThePortalInTheReticuleAndItsCooldownRefusesASecondShotAtOnce()
	{
		StartMatch();
		// As MatchTests plays it: an array on Point Zero, then three pulsars out to the portal at (109, 109), which they see.
		Play("click 685 361", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "tap Pulse Cannon", "wait 0.5", "click 400 200", "wait 60");
		Play(ChainToMatchOnesPortal);
		NavitaPortal portal = Singleton<MatchManager>.Instance.Portals[0];
		Assert.True(portal.IsVisible());

		string shown = Play("tap ArButton", "wait 4", "show");
		Assert.Contains("ARState", shown);
		Assert.Contains("ARHud(Clone)/ReconAbilityOneButton", shown);
		Assert.DoesNotContain("MatchHud", shown);
		Play("tap ReconAbilityOneButton", "heading 45", "wait 0.1"); // the device turned north-east, to the portal
		float hp = portal.curHp;
		Play("tap ReconTargetReticule");
		float shot = portal.curHp;
		Assert.True(shot < hp);
		Play("tap ReconTargetReticule");
		Assert.Equal(shot, portal.curHp);
		Play("wait 0.5", "tap ReconTargetReticule");
		Assert.True(portal.curHp < shot);

		Play("tap Map", "wait 1");
		Assert.Equal(TacticalStateType.WaitForInputState, TacticalStateMachine.Instance.currentStateType);
		Assert.Contains("no button ArButton", Play("tap ArButton")); // cooling down
	}

	[Fact]
	public void TheLaserKillsTheNavitaTheDeviceIsTurnedAndTiltedTo()
	{
		StartMatch();
		Play("wait 20", "tap ArButton", "wait 4", "tap ReconAbilityOneButton");
		Navita binder = PoolManager.NavitaPool.Values.First(n => n.IsVisible());
		Vector3 to = binder.transform.position - Camera.main.transform.position;
		float heading = System.MathF.Atan2(to.x, to.z) * Mathf.Rad2Deg, tilt = System.MathF.Atan2(to.y, new Vector2(to.x, to.z).magnitude) * Mathf.Rad2Deg;
		Assert.True(tilt > 1f); // above the device: out of reach of a level ray
		Play("heading " + heading.ToString(CultureInfo.InvariantCulture), "tilt " + tilt.ToString(CultureInfo.InvariantCulture), "wait 0.1", "tap ReconTargetReticule");
		Assert.Equal(1, Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NAVITA_KILLED_BY_RECON_ABILITIES)); // a Binder's full hit points at once
	}

	[Fact]
	public void TheFlashbangsFallOnTheNavitasInViewAndStunThem()
	{
		StartMatch();
		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.RECON_ABILITY_TWO_UNLOCKED); // as the win of match 7 sets it
		Play("wait 20", "tap ArButton", "wait 4", "tap ReconAbilityTwoButton", "heading 45", "wait 0.1"); // the Navitas near Point Zero
		Assert.DoesNotContain(PoolManager.NavitaPool.Values, n => n.stunned);
		Assert.Contains("ARHud(Clone)/Cooldown: 10", Play("tap ReconTargetReticule", "wait 0.1", "show"));
		Play("wait 5");
		Assert.Contains(PoolManager.NavitaPool.Values, n => n.stunned);
	}

	[Fact]
	public void FarFromTheMatchTheOutOfRangePopupPausesAndItsCloseResumes()
	{
		StartMatch();
		string shown = Play("gps 45.52 -73.5673", "wait 2", "show"); // two kilometres north
		Assert.Contains("OutOfRangeArIndicator/Distance: 2037m", shown);
		Assert.DoesNotContain("ArButton", shown);
		shown = Play("tap OutOfRangeArIndicator", "show");
		Assert.Contains("PopupAROutOfRange(Clone)/Heading: Out of range", shown);
		Assert.True(Singleton<Match>.Instance.paused);
		Play("tap Close", "gps 45.5017 -73.5673", "wait 2");
		Assert.False(Singleton<Match>.Instance.paused);
		Assert.Contains("MatchHud(Clone)/ArButton", Play("show"));
	}
}
