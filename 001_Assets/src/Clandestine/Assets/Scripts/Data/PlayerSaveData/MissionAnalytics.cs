using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Writes the analytics fields of the completed matches of a save slot to missionAnalytics_<slot>.csv.
public static class MissionAnalytics
{
	public static void SaveToCsv(int slot)
	{
		FieldInfo[] fields = typeof(DataMatch).GetFields();
		string csv = string.Join(",", fields.Select(f => f.Name)) + "\n";
		foreach (DefMatch matchDef in Singleton<DefDataManager>.Instance.GetMatchDefs())
		{
			DataMatch data = matchDef.matchData;
			if (data.isComplete)
			{
				csv += string.Join(",", fields.Select(f => f.GetValue(data))) + "\n";
			}
		}
		File.WriteAllText(string.Format("{0}/missionAnalytics_{1}.csv", Application.persistentDataPath, slot), csv);
	}
}
