using UnityEngine;

// Records the game's analytics events, one line each in the log.
public class AnalyticsManager : PersistentSingleton<AnalyticsManager>
{
	private void Log(string eventName, params object[] values)
	{
		UnityEngine.Debug.Log("Analytics: " + eventName + " " + string.Join(" ", values));
	}

	public void UnityLogTextureAtlasQuality(string quality)
	{
		Log("TextureAtlasQuality", quality);
	}

	public void UnityLogScreenResolution(string resolution)
	{
		Log("ScreenResolution", resolution);
	}

	public void UnityLogFunnelEvent(string eventName, int value = -1)
	{
		Log("Funnel", eventName, value);
	}

	public void UnityLogMissionFailed(int matchDefId)
	{
		Log("MissionFailed", "match=" + matchDefId);
	}

	public void UnityLogMatchComplete(DefMatch matchDef, DataStats stats, bool playerWon)
	{
		Log("MatchComplete", "match=" + matchDef.defId, "won=" + playerWon, "playtime=" + stats.ReadValue(GameStatType.MATCH_PLAYTIME),
			"navitaKilled=" + stats.ReadValue(GameStatType.NAVITA_KILLED), "nanosEarned=" + stats.ReadValue(GameStatType.NANOS_EARNED));
	}

	public void UnityLogArrayInLoadout(string arrayName)
	{
		Log("ArrayInLoadout", arrayName);
	}

	public void UnityLogNanosSpent(int nanos, string item)
	{
		Log("NanosSpent", nanos, item);
	}

	public void UnityLogArrayUnlocked(DefEdcArray edcArrayDef)
	{
		Log("ArrayUnlocked", "array=" + edcArrayDef.defId);
	}

	public void UnityLogArraySlotUnlocked(int slotsUnlocked)
	{
		Log("ArraySlotUnlocked", slotsUnlocked);
	}

	public void UnityLogArrayUpgradePurchased(DefEdcArray edcArrayDef, DefEdcArrayUpgrade upgradeDef)
	{
		Log("ArrayUpgradePurchased", "array=" + edcArrayDef.defId, "upgrade=" + upgradeDef.defId);
	}
}
