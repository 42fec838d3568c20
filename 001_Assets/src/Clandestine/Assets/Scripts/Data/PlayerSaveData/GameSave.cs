/*
 * The root of one save slot: currency, flags, stats, location, tips, EDC array, mission, match and
 * achievement progress, and equipped array slots. InitWithDefaults builds a fresh save by creating
 * one data entry for each definition listed by the DefDataManager singleton, keyed by definition
 * ID, with only definition 1 unlocked among missions and matches. highestUnlockedMatchString reads
 * this state, and MaxOutEverything overwrites it.
 */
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
		// Created without calling Init, so the coordinates and isOriginSet hold their type
		// defaults and name is null.
		this.locationData = new DataLocation();
		this.flags = new Dictionary<FlagType, bool>();
		// This is the only flag present at first. MaxOutEverything adds others through indexer
		// assignment.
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
		// One entry for each possible slot, while edcArraySlotsUnlocked starts at 1, so the list
		// holds more entries than there are usable slots.
		for (int i = 0; i < PlayerDataManager.MAX_EDC_ARRAY_SLOTS; i++)
		{
			this.equippedEdcArrays.Add(-1);
		}
		this.EdcArrayData = new Dictionary<int, DataEdcArray>();
		using (List<DefEdcArray>.Enumerator enumerator = Singleton<DefDataManager>.Instance.GetEdcArrayDefs().GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DefEdcArray edcArrayDef = enumerator.Current;
				DataEdcArray dataEdcArray = new DataEdcArray();
				// Each array's starting unlock state comes from its definition's startsUnlocked.
				dataEdcArray.Init(edcArrayDef.defId, false, edcArrayDef.startsUnlocked);
				this.EdcArrayData.Add(edcArrayDef.defId, dataEdcArray);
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
				DefMission missionDef = enumerator.Current;
				DataMission dataMission = new DataMission();
				// Only mission 1 starts unlocked.
				dataMission.Init(missionDef.defId, missionDef.defId == 1);
				this.MissionData.Add(missionDef.defId, dataMission);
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
				DefMatch matchDef = enumerator.Current;
				DataMatch dataMatch = new DataMatch();
				// Only match 1 starts unlocked. The owning mission ID is taken from the match
				// definition.
				dataMatch.Init(matchDef.defId, matchDef.missionDef.defId, matchDef.defId == 1);
				this.MatchData.Add(matchDef.defId, dataMatch);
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
				DefAchievement achievementDef = enumerator.Current;
				DataAchievement dataAchievement = new DataAchievement();
				if (achievementDef.isUsed)
				{
					dataAchievement.Init(achievementDef.defId, false, false);
				}
				else
				{
					dataAchievement.Init(achievementDef.defId, true, false);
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
			DataMatch previousMatch = null;
			foreach (DataMatch match in this.MatchData.Values)
			{
				// Returns the last unlocked match before the first locked one, in the dictionary's
				// enumeration order. With matches 1 to 3 unlocked and 4 locked, it shows match 3's
				// short name. If all are unlocked, or the very first is locked, it falls through
				// to "Cleared".
				if (!match.isUnlocked && previousMatch != null && previousMatch.isUnlocked)
				{
					return previousMatch.matchDef.shortName;
				}
				previousMatch = match;
			}
			return Localization.Get("Cleared");
		}
	}

	public void MaxOutEverything()
	{
		// Sets the state fields directly instead of calling SetCompleted, so no stats, popups or
		// unlock side effects fire.
		this.nanos = 99999;
		this.edcArraySlotsUnlocked = PlayerDataManager.MAX_EDC_ARRAY_SLOTS;
		foreach (DataEdcArray edcArray in this.EdcArrayData.Values)
		{
			// Only arrays with a displayOrder above 0 are unlocked.
			if (edcArray.edcArrayDef.displayOrder > 0)
			{
				edcArray.isUnlocked = true;
			}
		}
		foreach (DataMatch match in this.MatchData.Values)
		{
			match.isUnlocked = true;
			match.isComplete = true;
		}
		foreach (DataMission mission in this.MissionData.Values)
		{
			mission.isUnlocked = true;
			mission.isComplete = true;
		}
		this.flags[FlagType.RECON_ABILITY_ONE_UNLOCKED] = true;
		this.flags[FlagType.RECON_ABILITY_TWO_UNLOCKED] = true;
		this.flags[FlagType.RECON_ABILITY_THREE_UNLOCKED] = true;
		this.flags[FlagType.TUTORIAL_NUNCIO_AR_INTRO_COMPLETE] = true;
		this.flags[FlagType.OPERATIONS_INTRO] = true;
	}
}
