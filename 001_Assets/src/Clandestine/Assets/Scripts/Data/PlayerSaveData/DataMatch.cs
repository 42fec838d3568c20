/*
 * Holds one match's progress in a save: its unlock and completion flags, the highest difficulty
 * beaten, and a snapshot of nano, upgrade and loadout stats taken at first completion. Definitions
 * and mission data are not stored here; they are looked up through singleton managers each time
 * they are read. SetCompleted records the snapshot, grants the match's unlocks and completes the
 * owning mission once all of its matches are done. UnlockNextMatch and CompletedMatchOnDifficulty
 * move progression and the difficulty stats forward.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataMatch
{
	public int matchDefId;
	public int missionDefId;
	public bool isUnlocked;
	public bool isComplete;
	public int highestCompletedDifficulty;
	public int nanosEarnedNavita;
	public int matchNanosReward;
	public int totalNanosEarned;
	public int totalNanosSpent;
	public int totalUpgradesPurchased;
	public int curNanos;
	public int completionTimeS;
	public string arrayLoadout;
	public int numTriesBeforeCompleting;

	public DataMatch()
	{
	}

	public void Init(int matchDefId, int missionDefId, bool isUnlocked)
	{
		this.matchDefId = matchDefId;
		this.missionDefId = missionDefId;
		this.isUnlocked = isUnlocked;
		this.isComplete = false;
		this.highestCompletedDifficulty = 0;
		this.numTriesBeforeCompleting = 0;
	}

	public DataMission GetMissionData()
	{
		// Returns null, after logging, when player data has no mission with this ID.
		DataMission missionData = Singleton<PlayerDataManager>.Instance.GetMissionData(this.missionDefId);
		if (missionData == null)
		{
			Debug.LogError("DataMatch.GetMissionData could not find a mission with mission def ID {0}", this.missionDefId);
		}
		return missionData;
	}

	public DefMatch matchDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetMatchDef(this.matchDefId);
		}
	}

	/// <summary>
	/// The snapshot and unlock blocks run only while the match is not yet complete. The stat bump
	/// and the mission check run on every call.
	/// </summary>
	public void SetCompleted(int navitaNanosEarned = 0, int matchDurationS = 0)
	{
		if (!this.isComplete)
		{
			this.nanosEarnedNavita = navitaNanosEarned;
			this.matchNanosReward = Singleton<MatchManager>.Instance.nanoReward;
			// The Navita nanos passed in are added on top of the current stat and balance
			// readings.
			this.totalNanosEarned = Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NANOS_EARNED) + navitaNanosEarned;
			this.totalNanosSpent = Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.NANOS_SPENT);
			this.totalUpgradesPurchased = Singleton<PlayerDataManager>.Instance.ReadStat(GameStatType.ARRAY_UPGRADES_PURCHASED);
			this.curNanos = Singleton<PlayerDataManager>.Instance.curNanos + navitaNanosEarned;
			this.completionTimeS = matchDurationS;
			List<DefEdcArray> equippedEdcArrayDefs = Singleton<PlayerDataManager>.Instance.GetEquippedEdcArrayDefs();
			this.arrayLoadout = string.Empty;
			for (int i = 0; i < equippedEdcArrayDefs.Count; i++)
			{
				// Def IDs are joined with '|' and no trailing separator. Equipped defs 4, 7 and 2
				// give "4|7|2", and no equipped arrays give an empty string.
				this.arrayLoadout += equippedEdcArrayDefs[i].defId.ToString();
				if (i < equippedEdcArrayDefs.Count - 1)
				{
					this.arrayLoadout += "|";
				}
			}
			// Set to true only around the CSV export and reset afterwards, so the unlock block
			// below still sees a first completion.
			this.isComplete = true;
			MissionAnalytics.SaveToCsv(Singleton<PlayerDataManager>.Instance.activeGameSaveSlotIndex);
			this.isComplete = false;
		}
		// Reached with isComplete false only on a first completion, so repeat completions grant no
		// unlocks.
		if (!this.isComplete)
		{
			// A zero array ID or zero slot count means there is nothing to unlock.
			if (this.matchDef.edcArrayDefIdToUnlock != 0)
			{
				Singleton<PlayerDataManager>.Instance.UnlockEdcArray(this.matchDef.edcArrayDefIdToUnlock);
			}
			if (this.matchDef.edcArraySlotsToUnlock != 0)
			{
				Singleton<PlayerDataManager>.Instance.UnlockEdcArraySlots(this.matchDef.edcArraySlotsToUnlock);
			}
		}
		// Counted on first and repeat completions alike.
		if (this.matchDefId == 1)
		{
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_MATCH_COMPLETED_1, 1);
		}
		this.isComplete = true;
		DataMission missionData = this.GetMissionData();
		// Because this also runs on repeat completions, the mission's SetCompleted and its stat
		// increments run again whenever any match of a fully complete mission is completed.
		if (missionData.allMatchesComplete)
		{
			missionData.SetCompleted();
		}
	}

	public void ProcessArProgression()
	{
		// Matches 3, 7 and 13 grant recon abilities 1, 2 and 3. The flag check makes each popup
		// appear only the first time.
		if (this.matchDefId == 3 && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_ONE_UNLOCKED))
		{
			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.RECON_ABILITY_ONE_UNLOCKED);
			PopupDataReconAbilityUnlocked data = new PopupDataReconAbilityUnlocked(1);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupReconAbilityUnlocked>(data, true, 0.9f);
		}
		if (this.matchDefId == 7 && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_TWO_UNLOCKED))
		{
			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.RECON_ABILITY_TWO_UNLOCKED);
			PopupDataReconAbilityUnlocked data = new PopupDataReconAbilityUnlocked(2);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupReconAbilityUnlocked>(data, true, 0.9f);
		}
		if (this.matchDefId == 13 && !Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.RECON_ABILITY_THREE_UNLOCKED))
		{
			Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.RECON_ABILITY_THREE_UNLOCKED);
			PopupDataReconAbilityUnlocked data = new PopupDataReconAbilityUnlocked(3);
			Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupReconAbilityUnlocked>(data, true, 0.9f);
		}
	}

	public DataMatch UnlockNextMatch()
	{
		// Existence is checked by ID plus one, but the next match itself comes from
		// GetNextMatchDef. The last match returns itself.
		if (Singleton<DefDataManager>.Instance.MatchDefExists(this.matchDefId + 1))
		{
			DefMatch nextMatchDef = this.matchDef.GetNextMatchDef();
			if (!nextMatchDef.matchData.isUnlocked)
			{
				nextMatchDef.matchData.isUnlocked = true;
			}
			// Unlocking the first match of a new mission also unlocks that mission.
			DataMission missionData = nextMatchDef.matchData.GetMissionData();
			if (!missionData.isUnlocked)
			{
				missionData.isUnlocked = true;
			}
			return nextMatchDef.matchData;
		}
		else
		{
			return this;
		}
	}

	public void CompletedMatchOnDifficulty(int currentDifficulty)
	{
		// Only a new best updates anything. All three difficulty counts are recomputed because,
		// for example, going from 0 to 3 adds this match to the easy, medium and hard totals.
		if (currentDifficulty > this.highestCompletedDifficulty)
		{
			this.highestCompletedDifficulty = currentDifficulty;
			this.UpdateMissionsCompletedOnDifficulty(1);
			this.UpdateMissionsCompletedOnDifficulty(2);
			this.UpdateMissionsCompletedOnDifficulty(3);
		}
	}

	private void UpdateMissionsCompletedOnDifficulty(int difficulty)
	{
		int matchesCompleted = 0;
		// Counts matches across every match definition, not just this mission's. A match beaten on
		// hard also counts for easy and medium.
		foreach (DefMatch def in Singleton<DefDataManager>.Instance.GetMatchDefs())
		{
			if (def.matchData.highestCompletedDifficulty >= difficulty)
			{
				matchesCompleted++;
			}
		}
		// The stats are only ever raised. A difficulty outside 1 to 3 is counted but not written.
		switch (difficulty)
		{
		case 1:
			Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MISSIONS_COMPLETED_EASY, matchesCompleted);
			break;
		case 2:
			Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MISSIONS_COMPLETED_MEDIUM, matchesCompleted);
			break;
		case 3:
			Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MISSIONS_COMPLETED_HARD, matchesCompleted);
			break;
		}
	}
}
