/// <summary>
/// Data record pairing a navita def id and rank with an integer weighted chance used for spawn
/// selection.
/// </summary>
public class ProliferatorSpawnChance
{
    public int navitaDefId;
    public int rank;
    public int weightedChance;

    public ProliferatorSpawnChance(int defId, int rankId, int weightedChanceInt)
    {
        navitaDefId = defId;
        rank = rankId;
        weightedChance = weightedChanceInt;
    }
}
