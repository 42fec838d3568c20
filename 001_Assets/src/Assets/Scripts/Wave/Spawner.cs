/*
 * Serializable entry describing one enemy kind in a wave: definition, rank, selection mode, weight
 * and route.
 */
using System;
using UnityEngine;

[Serializable]
public class Spawner
{
	public Spawner()
	{
		enemyRank = 1;
		enemyDefId = 1;
		enemyPrefab = null;
	}

	public int enemyDefId;
	public GameObject enemyPrefab;
	public int enemyRank;
	public SpawnMode spawnMode;
	public int routeIndex;
	public int spawnModeWeight = 1;

	/// <summary>
	/// Read from the rank definition; it is 0 when the definition or rank is missing, and a
	/// weighted pick of strength 0 ends allocation.
	/// </summary>
	public int strength
	{
		get
		{
			var defNavita = Singleton<DefDataManager>.Instance.GetNavitaDef(enemyDefId);
            if (defNavita == null)
			{
				return 0;
			}
			var defNavitaRank = defNavita.GetRankDef(enemyRank);
            if (defNavitaRank == null)
			{
				return 0;
			}
            return defNavitaRank.strength;
		}
	}

}
