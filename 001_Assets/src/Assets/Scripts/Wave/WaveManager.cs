/*
 * Runs a portal's enemy waves during a match. When Match raises OnMatchStarted, it arms the
 * triggered waves, by timer or by damage condition, and launches the first regular wave. Each wave
 * spreads its units evenly over its duration, spawns them at the root of the portal's path and
 * sends them along a route. After a regular wave ends, the next one launches once its delayOnLoop
 * has passed. The last regular wave repeats, growing by its increaseOnLoop percent each time, and
 * the chain stops once the owner portal is no longer alive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WaveManager : MonoBehaviour
{
	[HideInInspector]
	public NavitaPortal ownerPortal;

	[HideInInspector]
	public List<Wave> waves = new List<Wave>();

	[HideInInspector]
	public List<Wave> triggeredWaves = new List<Wave>();

	public static float strengthMultiplier = 1f;
	/// <summary>
	/// Index of the regular wave that the next LaunchNextWave creates; it stops advancing at the
	/// last index, so that wave repeats.
	/// </summary>
	private int mCurrentWaveIndex;

	private List<Navita> mSpawnedNavitaList;
	private string message;

	/// <summary>
	/// Gives unnamed waves index-based names such as "Wave 0" or "Triggered Wave 2".
	/// </summary>
	private void Start()
	{
		RenameWavesIfNull("Wave ", waves);
		RenameWavesIfNull("Triggered Wave ", triggeredWaves);
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps a disabled manager from starting waves
	/// when a match starts.
	/// </summary>
	private void OnEnable()
	{
		Match.OnMatchStarted += StartWaves;
	}

	private void OnDisable()
	{
		Match.OnMatchStarted -= StartWaves;
	}

	private static void RenameWavesIfNull(string prefix, List<Wave> wavesToRename)
	{
		for (int i = 0; i < wavesToRename.Count; i++)
		{
			Wave wave = wavesToRename[i];
			if (string.IsNullOrEmpty(wave.name))
			{
				wave.name = string.Format("{0}{1}", prefix, i);
			}
		}
	}

	private IEnumerator DelayedWave(Wave wave, float delay)
	{
		yield return new WaitForSeconds(delay);
		CreateWave(wave);
	}

	private void StartWaves()
	{
		SetupTriggeredWaves();
		LaunchNextWave();
	}

	/// <summary>
	/// Rewinds the index, so the next StartWaves begins again from the first regular wave.
	/// </summary>
	public void StopAndResetToFirstWave()
	{
		StopAllCoroutines();
		this.StopDelayedActions();
		mCurrentWaveIndex = 0;
	}

	/// <summary>
	/// Time triggers launch after Delta seconds, without speed-up scaling. Condition triggers
	/// default to the owner portal when no object is set and subscribe to its damage event;
	/// CreateWave is attached as the callback only if no handler is present.
	/// </summary>
	private void SetupTriggeredWaves()
	{
		foreach (Wave triggeredWave in triggeredWaves)
		{
			switch (triggeredWave.trigger.TriggerType)
			{
			case WaveTriggerType.None:
				Debug.LogError("Your WaveManager is corrupt as a wave with no trigger exists in triggeredWaves.");
				break;
			case WaveTriggerType.Time:
				StartCoroutine(DelayedWave(triggeredWave, triggeredWave.trigger.Delta));
				break;
			case WaveTriggerType.Condition:
				if (triggeredWave.trigger.ConditionalObject == null)
				{
					triggeredWave.trigger.ConditionalObject = ownerPortal;
				}
				triggeredWave.trigger.ConditionalObject.OnTakeDamage += triggeredWave.EvaluateCondition;
				if (triggeredWave.OnConditionIsTrue == null)
				{
					triggeredWave.OnConditionIsTrue += CreateWave;
				}
				break;
			}
		}
	}

	/// <summary>
	/// With three waves it creates wave 0, then 1, then 2, and wave 2 again on every later call.
	/// </summary>
	private void LaunchNextWave()
	{
		if (waves.Count == 0)
		{
			return;
		}
		if (mCurrentWaveIndex > waves.Count - 1)
		{
			return;
		}

		CreateWave(waves[mCurrentWaveIndex]);
		if (mCurrentWaveIndex < waves.Count - 1)
		{
			mCurrentWaveIndex++;
		}
	}

	/// <summary>
	/// Does nothing once the portal is dead, which also ends the relaunch chain. Harvester units
	/// are moved to the front so they spawn first. An empty or null set still runs CreateSpawnSet,
	/// so the wave's duration and relaunch timing still apply.
	/// </summary>
	private void CreateWave(Wave wave)
	{
		if (ownerPortal.IsAlive())
		{
			var spawnSet = wave.GetSpawnSet();

			if (spawnSet != null && spawnSet.Count > 0)
			{

				var harvesterSpawners = spawnSet.FindAll(x => x.enemyDefId == (int)Navitas.Harvester);

				spawnSet.RemoveAll(x => x.enemyDefId == (int)Navitas.Harvester);

				foreach (var spawner in harvesterSpawners)
				{
					spawnSet.Insert(0, spawner);
				}

				StartCoroutine(CreateSpawnSet(wave, spawnSet));
			}
			else
			{
				StartCoroutine(CreateSpawnSet(wave, spawnSet));
			}
		}
	}

	private IEnumerator CreateSpawnSet(Wave wave, List<Spawner> spawnSet)
	{
		if (spawnSet != null)
		{
			// Duration 30 with 10 units spawns one every 3 s, or every 1.5 s at speed-up modifier
			// 2. The last unit is also followed by a full gap before the wave ends.
			var delayBetweenUnits = (float) wave.duration/(float) spawnSet.Count;

			for (var i = 0; i < spawnSet.Count; i++)
			{
				CreateEnemy(wave, spawnSet[i]);

				yield return new WaitForSeconds(delayBetweenUnits/Match.Instance.spedUpModifier);

				if (!ownerPortal.IsAlive())	// This check takes care of when you de-attune a portal in training mode, so the rest of the wave doesn't spawn
				{
					break;
				}
			}
		}
		else
		{
			yield return new WaitForSeconds(wave.duration/Match.Instance.spedUpModifier);
		}

		// Only regular waves chain to the next launch; triggered waves end here.
		if (wave.trigger.TriggerType == WaveTriggerType.None)
		{
			//Increasing each Wave Strength by x% each Wave
			if (wave == waves[waves.Count - 1])
			{
				wave.strength += (int)(wave.strength * (wave.increaseOnLoop * 0.01f));
			}

			this.CallActionDelayed(LaunchNextWave, wave.delayOnLoop/Match.Instance.spedUpModifier);
		}
	}

	/// <summary>
	/// Skips spawning when the portal is dead or the match is neither running nor sped up. While
	/// sped up, the first unit spawned with no tracked unit becomes Match.spedUpNavita. routeIndex
	/// 0 calls Init without a route index; any other value n selects route n-1.
	/// </summary>
	private void CreateEnemy(Wave wave, Spawner spawner)
	{
		if (!ownerPortal.IsAlive() || (!Match.Instance.matchRunning && !Match.Instance.spedUp))
		{
			return;
		}

        Vector3 selectedLocation = ownerPortal.path.Root.Position;

		if (mSpawnedNavitaList == null)
		{
			mSpawnedNavitaList = new List<Navita>();
		}
		mSpawnedNavitaList.Clear();

		mSpawnedNavitaList = Match.Instance.SpawnNavitaAtLocation(spawner.enemyDefId, spawner.enemyRank, selectedLocation);
		if (mSpawnedNavitaList.Count == 0)
		{
			return;
		}

		foreach (Navita navita in mSpawnedNavitaList)
		{
			if (Match.Instance.spedUp && Match.Instance.spedUpNavita == null)
			{
				Match.Instance.spedUpNavita = navita;
			}

			AnimateOnRoute animNavita = navita.gameObject.GetComponent<AnimateOnRoute>();
			
			if (spawner.routeIndex == 0)
			{
				animNavita.Init(ownerPortal.path);
			}
			else
			{
				animNavita.Init(ownerPortal.path, (spawner.routeIndex - 1));
			}
		}
	}

	/// <summary>
	/// Counts spawner entries in regular waves only, ignoring triggered waves and spawnModeWeight.
	/// </summary>
	public int GetSpawnersCount()
	{
		var count = 0;
		if (waves != null)
		{
			foreach (var wave in waves)
			{
				if (wave.spawners != null)
				{
					count += wave.spawners.Count;
				}
			}
		}

		return count;
	}
}
