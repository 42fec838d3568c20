using DarkTonic.MasterAudio;
using UnityEngine;
using Xunit;

// The power chain out from Point Zero: pulsars placed as PlacingPulsarState places them, disabled, repaired and salvaged.
public class PulsarTests : GameTest
{
	GameObject pulsarPrefab;
	PointZeroPulsar pointZero;

	// A match as far as the chain reads it: masks, data, saves, the pools, a region and Point Zero at the origin.
	void StartMatch(float regionDepth = 100)
	{
		MatchMasks.Initialize(); // as LocationStartupState at boot
		MatchLayers.Initialize();
		Singleton<DefDataManager>.Instance.Load(false, true);
		new GameObject("PlaylistController", typeof(PlaylistController));
		Singleton<PlayerDataManager>.EnsureExists();
		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_FIX_BROKEN_CHAIN_COMPLETE); // its check reads the match's definition, which this one has not
		var holder = new GameObject("Match"); // Match's own Awake wants the match prefabs (next issues): only its state here
		holder.SetActive(false);
		Match match = holder.AddComponent<Match>();
		Singleton<Match>.SetInstance(match);
		match.dataStats = new DataStats();
		match.dataStats.Init();
		match.cameraRegion = new GameObject("Region").AddComponent<CameraRegion>();
		match.cameraRegion.Initialize(0, 0, 100, regionDepth);
		Object.Instantiate(Resources.Load("PoolManager"));

		var assets = new GameObject("Assets"); // prefabs stay outside the scene
		assets.SetActive(false);
		pulsarPrefab = Prefab<Pulsar>(assets.transform);
		GameObject pointZeroPrefab = Prefab<PointZeroPulsar>(assets.transform);
		pointZero = ((GameObject)Object.Instantiate(pointZeroPrefab, Vector3.zero, Quaternion.identity)).GetComponent<PointZeroPulsar>();
		Singleton<MatchManager>.Instance.PointZeroPulsar = pointZero;
		Match.TriggerMatchStarted();
	}

	// A pulsar: its network reach (capsule, layer Pulsar), the core two levels down (layer PulsarCore), the outer ring, an animator.
	static GameObject Prefab<T>(Transform assets) where T : Pulsar
	{
		var go = new GameObject(typeof(T).Name, typeof(Animator)) { layer = MatchLayers.pulsar };
		go.transform.parent = assets;
		T pulsar = go.AddComponent<T>();
		pulsar.capsuleCollider = go.AddComponent<CapsuleCollider>();
		pulsar.capsuleCollider.radius = 6;
		pulsar.capsuleCollider.isTrigger = true;
		var model = new GameObject("Model");
		model.transform.parent = go.transform;
		GameObject core = GameObject.CreatePrimitive(PrimitiveType.Sphere);
		core.layer = MatchLayers.pulsarCore;
		core.transform.parent = model.transform;
		pulsar.pulsarCoreCollider = core.GetComponent<SphereCollider>();
		pulsar.pulsarCoreCollider.radius = 1;
		pulsar.pulsarOuterRing = GameObject.CreatePrimitive(PrimitiveType.Quad);
		pulsar.pulsarOuterRing.transform.parent = go.transform;
		return go;
	}

	Pulsar Spawn(float x, float z = 0)
	{
		GameObject go = PoolManager.Pools["Pulsars"].Spawn(pulsarPrefab, new Vector3(x, 0, z), Quaternion.identity);
		Pulsar pulsar = go.GetComponent<Pulsar>();
		PoolManager.AddPulsarToPool(pulsar);
		return pulsar;
	}

	Pulsar Place(float x)
	{
		Pulsar pulsar = Spawn(x);
		Assert.True(pulsar.CheckPlaceable());
		pulsar.Place();
		return pulsar;
	}

	static Color Ring(Pulsar pulsar)
	{
		return pulsar.pulsarOuterRing.GetComponent<Renderer>().material.color;
	}

	[Fact]
	public void PowerFlowsOutFromPointZeroAndStopsAtADisabledOrSalvagedLink()
	{
		StartMatch();
		Pulsar a = Place(10), b = Place(20), c = Place(30);
		Assert.True(a.isPowered && b.isPowered && c.isPowered);
		Assert.Equal(3, pointZero.pulsarsInChain);
		Assert.Equal(MatchColors.PulsarOuterRingPowered, Ring(c));

		Assert.True(b.TakeDamage(b.maxHp * 10));
		Assert.False(b.IsAlive());
		Assert.True(b.actorAnimator.GetBool("Dead"));
		Assert.True(a.isPowered);
		Assert.False(b.isPowered || c.isPowered);
		Assert.Equal(MatchColors.PulsarOuterRingNotPowered, Ring(c));
		Assert.Equal(MatchColors.PulsarGlowDeactive, b.pulsarCoreCollider.GetComponent<Renderer>().material.color);
		Pulsar preview = Spawn(40);
		Assert.False(preview.CheckPlaceable()); // touches only the unpowered c
		Assert.False(preview.TakeDamage(1) || b.TakeDamage(1)); // neither unplaced nor dead ones take damage

		b.Repair();
		Assert.True(b.IsFullHp() && b.isPowered && c.isPowered);
		Assert.False(b.actorAnimator.GetBool("Dead"));
		Assert.Equal(MatchColors.PulsarOuterRingPowered, Ring(c));

		b.ReturnToPool(); // as SelectedPulsarState.SellPulsar salvages
		EventManager.TriggerPulsarDisabled();
		Assert.False(b.gameObject.activeSelf);
		Assert.DoesNotContain(b, PoolManager.PulsarPool);
		Assert.True(a.isPowered);
		Assert.False(c.isPowered);
	}

	[Fact]
	public void APulsarIsPlaceableOnlyTouchingThePoweredNetworkInsideTheRegionAndClearOfPortalsAndCores()
	{
		StartMatch(regionDepth: 18);
		Pulsar preview = Spawn(10);
		Assert.True(preview.CheckPlaceable());
		Assert.Equal(MatchColors.PulsarOuterRingPlaceable, Ring(preview));

		preview.transform.position = new Vector3(13, 0, 0); // out of reach of Point Zero
		Assert.False(preview.CheckPlaceable());
		Assert.Equal(MatchColors.PulsarOuterRingBlocked, Ring(preview));
		preview.transform.position = new Vector3(1.5f, 0, 0); // its core on Point Zero's
		Assert.False(preview.CheckPlaceable());
		preview.transform.position = new Vector3(0, 0, 10); // outside the match region
		Assert.False(preview.CheckPlaceable());

		var portal = new GameObject("Portal").AddComponent<NavitaPortal>();
		portal.transform.position = new Vector3(-10.5f, 0, 0);
		Singleton<MatchManager>.Instance.Portals.Add(portal);
		preview.transform.position = new Vector3(-10, 0, 0);
		Assert.False(preview.CheckPlaceable());
		preview.transform.position = new Vector3(-5, 0, 5);
		Assert.True(preview.CheckPlaceable());
	}
}
