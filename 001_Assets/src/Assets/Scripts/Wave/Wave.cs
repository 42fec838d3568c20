/*
 * Describes one enemy wave and decides which spawners it produces. GetSpawnSet first adds each
 * Exactly spawner spawnModeWeight times, then spends the remaining strength budget on weighted
 * random picks from AllocateStrength spawners. It shuffles the result and stores it in
 * lastSpawnSet, which the total properties sum over. Condition-triggered waves hook
 * EvaluateCondition to an actor's damage event; it raises OnConditionIsTrue once and then unhooks
 * itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Wave
{
	public Wave()
	{
		name = string.Empty;
		trigger = new WaveTrigger();
		spawners = new List<Spawner>();
		strength = 250;
		duration = 30;
		increaseOnLoop = 0;
		delayOnLoop = 0;
	}

	/// <summary>
	/// When neither a selector is passed nor RandomSelector is set, each GetSpawnSet call builds a
	/// new Random from this seed, so every such call starts from the same random sequence.
	/// </summary>
	public int RandomSeed;
	public System.Random RandomSelector;
	public string name;
	public WaveTrigger trigger;
	private int mStrength;
	public int strength
	{
		get { return (int)((float)mStrength); }
		set {
			mStrength = value;
		}
	}
	public int duration;
	/// <summary>
	/// increaseOnLoop is the percentage added to strength each time this wave finishes as the last
	/// regular wave; delayOnLoop is the pause in seconds before the next launch.
	/// </summary>
	public float increaseOnLoop;
	public float delayOnLoop;
	public List<Spawner> spawners;
	public bool isEmptyWave
	{
		get { return spawners.Count == 0; }
	}

	public List<Spawner> lastSpawnSet;

	public WaveDelegate OnConditionIsTrue;

	/// <summary>
	/// Compares the damaged actor's health percent with trigger.Delta using the trigger's operator;
	/// LessThan with Delta 50 fires once health drops below 50%. On success it shows a
	/// counter-attack for a portal, raises OnConditionIsTrue, and unsubscribes from the conditional
	/// object so the wave fires only once.
	/// </summary>
	public void EvaluateCondition(MatchActor actor)
	{
		if (Helpers.Evaluate(actor.healthAsIntPercent, trigger.Delta, trigger.OperatorType))
		{
			if (actor != null && actor is NavitaPortal)
			{
				Match.Instance.ShowNavitaCounterAttack((NavitaPortal) actor);
			}

			OnConditionIsTrue(this);
			trigger.ConditionalObject.OnTakeDamage -= EvaluateCondition;
		}
	}

	public List<Spawner> GetSpawnSet()
	{
		return GetSpawnSet(RandomSelector);
	}

	/// <summary>
	/// Example: with strength 250, an Exactly spawner of weight 2 and strength 40 leaves 170.
	/// Weighted picks of strength 60 leave 110, then 50, and the next pick no longer fits, giving
	/// four units. A pick of strength 0, or one over the remaining budget, ends allocation even if
	/// a cheaper spawner would fit. Returns null for a wave with no spawners.
	/// </summary>
	public List<Spawner> GetSpawnSet(System.Random randomSelector)
	{
		if (isEmptyWave)
		{
			return null;
		}

		var spawnSet = new List<Spawner>();
		var remainingStrength = strength;

		for (var i = 0; i < spawners.Count; i++)
		{
			if (spawners[i].spawnMode == SpawnMode.Exactly)
			{
				for (var j = 0; j < spawners[i].spawnModeWeight; j++)
				{
					spawnSet.Add(spawners[i]);
					remainingStrength -= spawners[i].strength;
				}
			}
		}

		var weightedSpawners = new List<Spawner>();
		foreach (var spawner in spawners)
		{
			if (spawner.spawnMode == SpawnMode.AllocateStrength)
			{
				weightedSpawners.Add(spawner);
			}
		}

		var weightedSpawnerBaseWeights = new int[weightedSpawners.Count];
		for (var i = 0; i < weightedSpawners.Count; i++)
		{
			weightedSpawnerBaseWeights[i] = weightedSpawners[i].spawnModeWeight;
		}

		if (randomSelector == null)
		{
			randomSelector = new System.Random(RandomSeed);
		}

		if (weightedSpawners.Count > 0)
		{
			while (remainingStrength > 0)
			{
				// Each spawner's spawnModeWeight acts as its relative chance of being picked.
				var randomSpawner = Helpers.WeightedChanceSelect(weightedSpawners, weightedSpawnerBaseWeights, randomSelector);
				if (randomSpawner.strength > 0 && remainingStrength >= randomSpawner.strength)
				{
					spawnSet.Add(randomSpawner);
					remainingStrength -= randomSpawner.strength;
				}
				else
				{
					break;
				}
			}
		}

		// Shuffling mixes fixed and weighted units, so the Exactly units do not always spawn
		// first.
		spawnSet.Shuffle(randomSelector);
		lastSpawnSet = spawnSet;
		return spawnSet;
	}

	/// <summary>
	/// Sums aeReward over the last set produced; returns 0 before any GetSpawnSet call.
	/// </summary>
	public float totalAuric
	{
		get
		{
			var totalAuric = 0f;

			if (lastSpawnSet != null)
			{
				foreach (var spawner in lastSpawnSet)
				{
					var defNavita = Singleton<DefDataManager>.Instance.GetNavitaDef(spawner.enemyDefId);
					var defNavitaRank = defNavita.GetRankDef(spawner.enemyRank);
					totalAuric += defNavitaRank.aeReward;
				}
			}

			return totalAuric;
		}
	}

	/// <summary>
	/// Same sum over each rank's maxHp.
	/// </summary>
	public float totalHP
	{
		get
		{
			var totalHp = 0f;

			if (lastSpawnSet != null)
			{
				foreach (var spawner in lastSpawnSet)
				{
					var defNavita = Singleton<DefDataManager>.Instance.GetNavitaDef(spawner.enemyDefId);
					var defNavitaRank = defNavita.GetRankDef(spawner.enemyRank);
					totalHp += defNavitaRank.maxHp;
				}
			}

			return totalHp;
		}
	}

	/// <summary>
	/// Same sum over each rank's armor.
	/// </summary>
	public float totalArmor
	{
		get
		{
			var totalArmor = 0f;

			if (lastSpawnSet != null)
			{
				foreach (var spawner in lastSpawnSet)
				{
					var defNavita = Singleton<DefDataManager>.Instance.GetNavitaDef(spawner.enemyDefId);
					var defNavitaRank = defNavita.GetRankDef(spawner.enemyRank);
					totalArmor += defNavitaRank.armor;
				}
			}

			return totalArmor;
		}
	}

	/// <summary>
	/// Builds a summary line with the unit count and total strength, followed by one line per unit
	/// giving its prefab name and strength.
	/// </summary>
	private static string GetSpawnSetString(List<Spawner> spawnSet)
	{
		var message = string.Empty;
		var totalStrength = 0;
		for (var i = 0; i < spawnSet.Count; i++)
		{
			totalStrength += spawnSet[i].strength;
			message += "\n" + spawnSet[i].enemyPrefab.name + ": strength=" + spawnSet[i].strength;
		}

		message = "SpawnSet: " + spawnSet.Count + " enemies with total strength " + totalStrength + message;

		return message;
	}
}
