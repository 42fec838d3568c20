using UnityEngine;
using Xunit;

// The match's pools, from the PoolManager prefab that Match.StartMatch instantiates: spawn, despawn, reuse, limits, preload.
public class PoolTests : GameTest
{
	public class Probe : MonoBehaviour
	{
		public int spawned, despawned;
		void OnSpawn() { spawned++; }
		void OnDespawn() { despawned++; }
	}

	static GameObject Prefab(string name)
	{
		var assets = new GameObject("Assets"); // inactive, as a prefab outside the scene
		assets.SetActive(false);
		var prefab = new GameObject(name, typeof(Probe));
		prefab.transform.parent = assets.transform;
		return prefab;
	}

	[Fact]
	public void PoolsSpawnDespawnAndReuseTheirInstancesWithinTheirLimit()
	{
		Singleton<DefDataManager>.Instance.Load(false, true); // as AppStartupState, long before a match
		Object.Instantiate(Resources.Load("PoolManager"));
		PoolManager.EnsureExists();
		Pool enemies = PoolManager.Pools["Enemies"]; // limit 60 in the prefab
		GameObject navita = Prefab("Navita"), other = Prefab("Other");

		GameObject a = enemies.Spawn(navita, new Vector3(1, 0, 2), Quaternion.identity);
		Assert.True(a.activeInHierarchy);
		Assert.Same(enemies.transform, a.transform.parent);
		Assert.Equal(1, a.GetComponent<Probe>().spawned);
		enemies.Despawn(a);
		Assert.False(a.activeSelf);
		Assert.Equal(1, a.GetComponent<Probe>().despawned);

		GameObject b = enemies.Spawn(other, Vector3.zero, Quaternion.identity);
		Assert.NotSame(a, b);
		Assert.NotEqual(a.name, b.name);
		Assert.Same(a, enemies.Spawn(navita, new Vector3(5, 0, 5), Quaternion.identity));
		Assert.True(a.activeSelf);
		Assert.Equal(new Vector3(5, 0, 5), a.transform.position);
		Assert.Equal(2, a.GetComponent<Probe>().spawned);

		for (int i = 2; i < 60; i++) {
			Assert.NotNull(enemies.Spawn(navita, Vector3.zero, Quaternion.identity));
		}
		Assert.Null(enemies.Spawn(navita, Vector3.zero, Quaternion.identity));
		enemies.Despawn(b);
		Assert.Same(b, enemies.Spawn(other, Vector3.zero, Quaternion.identity));

		Pool arrays = PoolManager.Pools["Arrays"];
		arrays._PoolOptions[0].prefab = navita;
		arrays._PoolOptions[0].preLoad = 2;
		arrays.PreLoad();
		Assert.Equal(2, arrays.transform.childCount);
		Assert.False(arrays.transform.GetChild(0).gameObject.activeSelf);
		Assert.Same(arrays.transform.GetChild(0).gameObject, arrays.Spawn(navita, Vector3.zero, Quaternion.identity));
		Assert.Equal(2, arrays.transform.childCount);
	}
}
