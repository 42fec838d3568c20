/*
 * Defines a mission and its ordered matches, parsed once from the matches id list.
 */
using System.Collections.Generic;
using System.Linq;
using ConnectPointV2;

[System.Serializable]
public class DefMission : DefBase 
{
	public int defId { get; private set; }
	public string matches { get; private set; }
	public int missionType { get; private set; }

	[System.NonSerialized] private List<DefMatch> mMatches;
	public List<DefMatch> GetMatchDefs()
	{
		if (mMatches == null)
		{
			mMatches = new List<DefMatch>();
			// Splits on commas and parses each id, so "3,4,0,5" yields matches 3, 4 and 5. Ids of
			// zero or less are skipped, and an empty or non-numeric entry makes int.Parse throw.
			List<int> matchIds = matches.Split(',').Select(t => int.Parse(t)).ToList();
			for(int i = 0; i < matchIds.Count; i++)
			{
				if (matchIds[i] > 0)
				{
					mMatches.Add(Singleton<DefDataManager>.Instance.GetMatchDef(matchIds[i]));
				}
			}
		}
		return mMatches;
	}
	public DataMission missionData { get { return Singleton<PlayerDataManager>.Instance.GetMissionData(defId); } }
	public string name { get { return Localization.Get("MissionTypeName_" + this.missionType).Replace("[number]", this.defId.ToString()); } }
	public string operationName { get { return Localization.Get("OperationName_" + this.defId); } }
}
