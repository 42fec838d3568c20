using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The Navita side of a match: waves out of the portals, Navitas on their routes under the fog of war, their shots and
// abilities at the pulsars, and Point Zero falling; then the rules those rest on.
public class NavitaTests : GameTest
{
	// Match 1 started from the operations map as the player starts it (one portal, four Binders a wave).
	PointZeroPulsar StartMatchOne()
	{
		ReachOperations();
		Singleton<PlayerDataManager>.Instance.EquipEdcArrayInSlot(12, 0);
		Play("tap 1-1", "wait 1", "tap Bg/Start", "wait 5");
		return Singleton<MatchManager>.Instance.PointZeroPulsar;
	}

	static float Ground(Transform t)
	{
		return new Vector2(t.position.x, t.position.z).magnitude;
	}

	[Fact]
	public void WavesComeOutOfThePortalAndNavitasWalkTheirRoutesHiddenUntilAPulsarSeesThem()
	{
		PointZeroPulsar pointZero = StartMatchOne();
		Assert.Equal(new Vector3(0, 1, 0), pointZero.transform.position);
		Assert.Equal(new Vector3(109, 3, 109), Singleton<MatchManager>.Instance.Portals[0].transform.position);

		Navita first = PoolManager.NavitaPool["Binder_0"]; // the wave's first Binder, out at once
		float far = Ground(first.transform), delta = first.routeAnimator.Delta;
		Assert.False(first.IsVisible());
		Assert.DoesNotContain("Binder_0", Play("show"));

		Play("wait 5");
		Assert.True(Ground(first.transform) < far - 20);
		Assert.True(first.routeAnimator.Delta > delta);
		Play("wait 8"); // near the end of its route, inside Point Zero's vision
		Assert.True(Ground(first.transform) < 80);
		Assert.True(first.IsVisible() && first.CanBeTargeted());
		Play("wait 10"); // the wave's four Binders, one every six seconds
		Assert.Equal(new[] { "Binder_0", "Binder_1", "Binder_2", "Binder_3" }, PoolManager.NavitaPool.Keys.OrderBy(k => k));
		Assert.Contains("Enemies/Binder_0 at", Play("show"));
	}

	[Fact]
	public void TheBindersShootPointZeroDownAndTheMatchIsLost()
	{
		PointZeroPulsar pointZero = StartMatchOne();
		var hits = new List<float>();
		pointZero.OnTakeDamage += actor => hits.Add(actor.curHp);
		Play("wait 200");
		Assert.True(hits.Count > 50);
		Assert.True(pointZero.IsDead());
		Assert.True(pointZero.actorAnimator.GetBool("Dead"));
		Assert.False(Singleton<Match>.Instance.matchRunning);
		Assert.Equal(1, Singleton<Match>.Instance.currentMatchDef.matchData.numTriesBeforeCompleting);
		Assert.Empty(PoolManager.NavitaPool); // the survivors die as the results come
	}

	[Fact]
	public void ADeadboltIsIntroducedTakesDamageLessItsArmourAndAtLowHealthHurlsItselfAtPointZero()
	{
		PointZeroPulsar pointZero = StartMatchOne();
		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE); // no tutorial banner holds the intro back
		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_PULSAR_BUTTON_COMPLETE);
		Play("wait 15"); // the match's opening messages done
		Navita deadbolt = Singleton<Match>.Instance.SpawnNavitaAtLocation(2, 1, new Vector3(20, 3, 0))[0];
		string intro = Play("wait 3", "show");
		Assert.Contains("PopupNavitaIntro(Clone)/Title: Leecher", intro);
		Assert.Equal(0f, Time.timeScale);
		Play("tap Continue", "wait 0.1");

		Assert.True(deadbolt.TakeDamage(50)); // armour 10: 45 taken
		Assert.Equal(75f, deadbolt.curHp, 3);
		Assert.True(deadbolt.healthbar.gameObject.activeSelf); // a damaged Navita shows its health bar
		deadbolt.ApplyBuff(BuffType.Armor, 100); // past the cap of 75
		deadbolt.TakeDamage(100);
		Assert.Equal(50f, deadbolt.curHp, 3);
		deadbolt.RemoveBuff(BuffType.Armor, 100);

		float hit = 0;
		pointZero.OnTakeDamage += actor => hit = actor.curHp;
		deadbolt.TakeDamage(30); // 23 of 120 left: under its 25 %, it charges, then its shot flies at Point Zero
		Play("wait 0.1");
		Assert.True(deadbolt.actorAnimator.GetBool("Suicide"));
		Play("wait 3");
		Assert.False(deadbolt.gameObject.activeSelf);
		Assert.Equal(500f - 40f * 0.9f, hit, 3);
	}

	[Fact]
	public void BuffsAurasAndBoostsComeOffAsTheyCameOnAndAStunLeavesADelayedDeathToCome()
	{
		StartMatchOne();
		Navita binder = PoolManager.NavitaPool["Binder_0"];
		binder.ApplyBuff(BuffType.MaxHp, 0.5f);
		binder.ApplyBuff(BuffType.MaxHp, 0.5f);
		binder.RemoveBuff(BuffType.MaxHp, 0.5f);
		Assert.Equal(1f, binder.PercentHealth());

		binder.ApplyHarvesterSpeedBoost(0.5f, 1f); // a second Harvester's wake before the first is over
		binder.ApplyHarvesterSpeedBoost(0.2f, 1f);
		var aura = new GameObject("Aura").AddComponent<NavitaPassiveEffect>(); // walking with it
		aura.transform.SetParent(binder.transform, false);
		aura.CreateBuff(BuffType.Armor, 5f);
		Play("wait 0.5");
		aura.gameObject.SetActive(false);
		aura.gameObject.SetActive(true);
		Play("wait 1");
		Assert.Equal((0f, 5f), (binder.BuffStats.Get(BuffType.MoveSpeed), binder.BuffStats.Get(BuffType.Armor)));

		binder.DelayHandleDeath(0.5f); // as the match's end has its Navitas die
		binder.Stun(3f);
		Play("wait 2");
		Assert.False(PoolManager.NavitaPool.ContainsKey("Binder_0"));
	}

	static Waypoint Point(Path path, string name, float x, float z, params Waypoint[] from)
	{
		Waypoint point = Waypoint.CreateWaypoint(name, path);
		point.Position = new Vector3(x, 0, z);
		foreach (Waypoint before in from) {
			before.AddOut(point);
			point.AddIn(before);
		}
		return point;
	}

	[Fact]
	public void AForkCopiesTheRouteAMergeJoinsThemAndRoutesAreSortedShortestFirst()
	{
		Path path = new GameObject("Path").AddComponent<Path>();
		Waypoint a = Point(path, "A", 0, 100), b = Point(path, "B", 0, 80, a);
		Waypoint c = Point(path, "C", 100, 50, b), d = Point(path, "D", 0, 50, b), e = Point(path, "E", 0, 20, c, d);
		Point(path, "F", 0, 0, e);
		Point(path, "G", -40, -30, e);
		path.Root = e;
		path.CalculateRoutes();

		Assert.Equal(a, path.Root);
		Assert.Equal(new[] { "A->B->D->E->F", "A->B->D->E->G", "A->B->C->E->F", "A->B->C->E->G" }, path.Routes.Select(r => r.ToString()));
		Route shortest = path.Routes[0];
		Vector3 facing;
		Assert.Equal(a.Position, shortest.PositionOnRoute(0, out facing));
		Assert.Equal(new Vector3(0, 0, 0), shortest.PositionOnRoute(1, out facing));
		Assert.Equal(50f, shortest.PositionOnRoute(0.5f, out facing).z, 1); // half its length, on the straight line

		Path loop = new GameObject("Loop").AddComponent<Path>(); // a ring with no fork on it: no route, and no endless walk
		Waypoint start = Point(loop, "A", 0, 100), ring = Point(loop, "B", 0, 50, start), back = Point(loop, "C", 50, 50, ring);
		back.AddOut(ring);
		ring.AddIn(back);
		loop.Root = start;
		loop.CalculateRoutes();
		Assert.Empty(loop.Routes);
	}

	[Fact]
	public void AWaveSpawnsItsExactlySpawnersThenDrawsTheOthersByWeightUntilItsStrengthIsSpent()
	{
		Singleton<DefDataManager>.Instance.Load(false, true);
		var exactly = new Spawner { enemyDefId = 2, spawnMode = SpawnMode.Exactly, spawnModeWeight = 2 }; // strength 4
		var binder = new Spawner { spawnMode = SpawnMode.AllocateStrength, spawnModeWeight = 3 }; // 2
		var deadbolt = new Spawner { enemyDefId = 2, enemyRank = 3, spawnMode = SpawnMode.AllocateStrength }; // 8
		var wave = new Wave { RandomSeed = 7, strength = 40, spawners = new List<Spawner> { exactly, binder, deadbolt } };

		List<Spawner> set = wave.GetSpawnSet();
		Assert.Equal(2, set.Count(s => s == exactly));
		Assert.Contains(binder, set);
		Assert.InRange(set.Sum(s => s.strength), 40 - 7, 40); // the draws stop at the first that does not fit

		wave.strength = 0; // as the matches' main waves: only the exact ones
		Assert.Equal(new[] { exactly, exactly }, wave.GetSpawnSet());

		var unknown = new Spawner { enemyDefId = 99, spawnMode = SpawnMode.AllocateStrength }; // no such Navita: no strength
		Assert.True(Task.Run(() => Assert.Empty(new Wave { spawners = new List<Spawner> { unknown } }.GetSpawnSet())).Wait(5000));
	}
}
