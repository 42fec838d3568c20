/*
 * Data-only definition of a game stat type and whether the stats screen lists it.
 */
using ConnectPointV2;

[System.Serializable]
public class DefGameStatType : DefBase 
{
	public int defId { get; private set; }
	public bool showOnStatsScreen { get; private set; }
}
