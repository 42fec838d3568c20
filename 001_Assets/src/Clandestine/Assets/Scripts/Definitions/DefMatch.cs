/*
 * Defines one match: which array and how many slots it unlocks, its header image, its music and
 * its file name. Display names come from the parent mission, found by scanning every mission's
 * match list and then cached. Because of that, name, shortName and missionSubNumber need the match
 * to be listed in some mission.
 */
using ConnectPointV2;

[System.Serializable]
public class DefMatch : DefBase 
{
	public int defId { get; private set; }
	public int edcArrayDefIdToUnlock { get; private set; }
	public int edcArraySlotsToUnlock { get; private set; }
	public int detailsHeaderImageId { get; private set; }
	public string musicNormal { get; private set; }
	public string musicPortalDiscover { get; private set; }
	public string musicPortalLowHp { get; private set; }
	public string musicWin { get; private set; }
	public string musicLose { get; private set; }

	public DataMatch matchData { get { return Singleton<PlayerDataManager>.Instance.GetMatchData(defId); } }
	/// <summary>
	/// defId is padded to two digits, so 7 gives "match07".
	/// </summary>
	public string fileNameNoExtension { get { return string.Format("match{0}", defId.ToString("00")); } }
	public string fileName { get { return string.Format("match{0}.xml", defId.ToString("00")); } }
	
	[System.NonSerialized] private DefMission mMissionDef;
	public DefMission missionDef
	{
		get 
		{ 
			// A match listed in no mission leaves this null, so the scan repeats on every access.
			if (mMissionDef == null)
			{
				foreach (DefMission missionDef in Singleton<DefDataManager>.Instance.GetMissionDefs())
				{
					foreach (DefMatch matchDef in missionDef.GetMatchDefs())
					{
						if (matchDef.defId == defId)
						{
							mMissionDef = missionDef;
							break;
						}
					}
				}
			}
			return mMissionDef;
		}
	}

	public DefMatch GetNextMatchDef()
	{
		// The next match is simply defId + 1, with null when no such def exists.
		if (!Singleton<DefDataManager>.Instance.MatchDefExists(defId+1))
		{
			return null;
		}

		return Singleton<DefDataManager>.Instance.GetMatchDef(defId+1);
	}

	public string name { get { return Localization.Get("Mission") + " " + missionDef.defId + "-" + missionSubNumber; } }
	public string shortName { get { return missionDef.defId + "-" + missionSubNumber; } }
	public string objectivesText { 
		get {
			// When an OperationObjectives entry exists, it comes before the match objectives with
			// a blank line between them.
			if (!Localization.Exists("OperationObjectives_" + defId)) {
				return Localization.Get("MatchObjectives_" + defId);
			} else {
				return Localization.Get("OperationObjectives_" + defId) + "\n\n" + Localization.Get("MatchObjectives_" + defId);
			}
		} 
	}
	public string dossierText { get { return Localization.Get("MatchDossier_" + defId); } }
	/// <summary>
	/// Position within the mission counting from 1: with matches 5, 6 and 7, match 6 gives 6 - 5 +
	/// 1 = 2.
	/// </summary>
	public int missionSubNumber { get { return defId - missionDef.GetMatchDefs()[0].defId + 1; } }
	public string missionSubNumberString { get { return missionSubNumber.ToString(); } }
}
