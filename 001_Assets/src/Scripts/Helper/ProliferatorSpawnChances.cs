/*
 * Holds a lazily built static table of weighted spawn entries, one list per proliferator rank, and
 * draws one entry from the list for a given rank. GetNavitaToSpawn builds the table on first use,
 * collects each entry's weightedChance into an array in list order and passes both to
 * Helpers.WeightedChanceSelect with a new System.Random.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class ProliferatorSpawnChances
{
    /// <summary>
    /// Outer index is rank minus one, so index 0 is rank 1; Initialize fills ranks 1 to 5 with two
    /// entries each.
    /// </summary>
    public static List<List<ProliferatorSpawnChance>> spawnChances;
    public ProliferatorSpawnChances()
    {
    }
    public static void Initialize()
    {
        // Assigns a fresh table, so calling Initialize again discards and rebuilds the whole
        // table.
        spawnChances = new List<List<ProliferatorSpawnChance>>();

        List<ProliferatorSpawnChance> rank1Chances = new List<ProliferatorSpawnChance>();
        rank1Chances.Add(new ProliferatorSpawnChance(1, 3, 50));
        rank1Chances.Add(new ProliferatorSpawnChance(7, 3, 50));
        spawnChances.Add(rank1Chances);

        List<ProliferatorSpawnChance> rank2Chances = new List<ProliferatorSpawnChance>();
        rank2Chances.Add(new ProliferatorSpawnChance(1, 2, 50));
        rank2Chances.Add(new ProliferatorSpawnChance(7, 2, 50));
        spawnChances.Add(rank2Chances);

        List<ProliferatorSpawnChance> rank3Chances = new List<ProliferatorSpawnChance>();
        rank3Chances.Add(new ProliferatorSpawnChance(1, 3, 50));
        rank3Chances.Add(new ProliferatorSpawnChance(7, 3, 50));
        spawnChances.Add(rank3Chances);

        List<ProliferatorSpawnChance> rank4Chances = new List<ProliferatorSpawnChance>();
        rank4Chances.Add(new ProliferatorSpawnChance(1, 4, 50));
        rank4Chances.Add(new ProliferatorSpawnChance(7, 4, 50));
        spawnChances.Add(rank4Chances);

        List<ProliferatorSpawnChance> rank5Chances = new List<ProliferatorSpawnChance>();
        rank5Chances.Add(new ProliferatorSpawnChance(1, 5, 50));
        rank5Chances.Add(new ProliferatorSpawnChance(7, 5, 50));
        spawnChances.Add(rank5Chances);
    }
    /// <summary>
    /// Valid ranks are 1 to 5; rank 0 or 6 indexes outside the five lists and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static ProliferatorSpawnChance GetNavitaToSpawn(int proliferatorRank)
    {
        if(spawnChances == null)
        {
            Initialize();
        }

        // For example, rank 3 reads spawnChances[2], the list built at rank3Chances.
        List<ProliferatorSpawnChance> rankChances = spawnChances[proliferatorRank - 1];
        // Weights stay index-aligned with rankChances, so the selector's weight i belongs to entry
        // i.
        int[] weightedChances = new int[rankChances.Count];
        for(int i = 0; i < rankChances.Count; i++)
        {
            weightedChances[i] = rankChances[i].weightedChance;
        }

        System.Random rand = new System.Random();
        return Helpers.WeightedChanceSelect(rankChances, weightedChances, rand);
    }
}
