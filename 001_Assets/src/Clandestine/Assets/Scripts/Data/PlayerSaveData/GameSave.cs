using System;
using System.Collections.Generic;

[Serializable]
public class GameSave
{
	public string uniqueId;

	public int saveSlotIndex;

	public int nanos;

	public Dictionary<FlagType, bool> flags;

	public DataStats statsData;

	public DataLocation locationData;

	public DataTips tipsData;

	public Dictionary<int, DataEdcArray> EdcArrayData;

	public Dictionary<int, DataMission> MissionData;

	public Dictionary<int, DataMatch> MatchData;

	public List<DataAchievement> AchievementData;

	public bool campaignGenerated;

	public int edcArraySlotsUnlocked;

	public List<int> equippedEdcArrays;

	public void InitWithDefaults(string id, int slotIndex)
	{
		this.uniqueId = id;
		this.saveSlotIndex = slotIndex;
		this.nanos = 0;
		this.locationData = new DataLocation();
		this.flags = new Dictionary<FlagType, bool>();
		this.flags.Add(FlagType.SAVE_FILE_HAS_BEEN_USED, false);
		this.statsData = new DataStats();
		this.statsData.Init();
		this.tipsData = new DataTips();
		this.tipsData.Init();
		this.InitEdcArrayData();
		this.InitMissionData();
		this.InitMatchData();
		this.InitAchievementData();
		this.edcArraySlotsUnlocked = 1;
		this.campaignGenerated = false;
	}

	private void InitEdcArrayData()
	{
		this.equippedEdcArrays = new List<int>();
		for (int i = 0; i < PlayerDataManager.MAX_EDC_ARRAY_SLOTS; i++)
		{
			this.equippedEdcArrays.Add(-1);
		}
		this.EdcArrayData = new Dictionary<int, DataEdcArray>();
		using (List<DefEdcArray>.Enumerator enumerator = Singleton<DefDataManager>.Instance.GetEdcArrayDefs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DefEdcArray current = enumerator.Current;
				DataEdcArray dataEdcArray = new DataEdcArray();
				dataEdcArray.Init(current.defId, false, current.startsUnlocked);
				this.EdcArrayData.Add(current.defId, dataEdcArray);
			}
		}
	}

	private void InitMissionData()
	{
		this.MissionData = new Dictionary<int, DataMission>();
		using (List<DefMission>.Enumerator enumerator = Singleton<DefDataManager>.Instance.GetMissionDefs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DefMission current = enumerator.Current;
				DataMission dataMission = new DataMission();
				dataMission.Init(current.defId, current.defId == 1);
				this.MissionData.Add(current.defId, dataMission);
			}
		}
	}

	private void InitMatchData()
	{
		this.MatchData = new Dictionary<int, DataMatch>();
		using (List<DefMatch>.Enumerator enumerator = Singleton<DefDataManager>.Instance.GetMatchDefs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DefMatch current = enumerator.Current;
				DataMatch dataMatch = new DataMatch();
				dataMatch.Init(current.defId, current.missionDef.defId, current.defId == 1);
				this.MatchData.Add(current.defId, dataMatch);
			}
		}
	}

	private void InitAchievementData()
	{
		this.AchievementData = new List<DataAchievement>();
		using (List<DefAchievement>.Enumerator enumerator = Singleton<DefDataManager>.Instance.GetAchievementDefs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DefAchievement current = enumerator.Current;
				DataAchievement dataAchievement = new DataAchievement();
				if (current.isUsed)
				{
					dataAchievement.Init(current.defId, false, false);
				}
				else
				{
					dataAchievement.Init(current.defId, true, false);
				}
				this.AchievementData.Add(dataAchievement);
			}
		}
	}

	public void DumpSaveData()
	{
	}

	public string highestUnlockedMatchString
	{
		get
		{
			DataMatch dataMatch = null;
			foreach (DataMatch current in this.MatchData.Values)
			{
				if (!current.isUnlocked && dataMatch != null && dataMatch.isUnlocked)
				{
					return dataMatch.matchDef.shortName;
				}
				dataMatch = current;
			}
			return Localization.Get("Cleared");
		}
	}

	public void MaxOutEverything()
	{
		this.nanos = 99999;
		this.edcArraySlotsUnlocked = PlayerDataManager.MAX_EDC_ARRAY_SLOTS;
		foreach (DataEdcArray current in this.EdcArrayData.Values)
		{
			if (current.edcArrayDef.displayOrder > 0)
			{
				current.isUnlocked = true;
			}
		}
		foreach (DataMatch current2 in this.MatchData.Values)
		{
			current2.isUnlocked = true;
			current2.isComplete = true;
		}
		foreach (DataMission current3 in this.MissionData.Values)
		{
			current3.isUnlocked = true;
			current3.isComplete = true;
		}
		this.flags[FlagType.RECON_ABILITY_ONE_UNLOCKED] = true;
		this.flags[FlagType.RECON_ABILITY_TWO_UNLOCKED] = true;
		this.flags[FlagType.RECON_ABILITY_THREE_UNLOCKED] = true;
		this.flags[FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE] = true;
		this.flags[FlagType.OPERATIONS_INTRO] = true;
	}
}
