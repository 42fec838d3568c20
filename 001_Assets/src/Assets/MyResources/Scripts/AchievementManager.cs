using System.Collections.Generic;

// Tracks the active save's achievements: each one completes when its stat reaches the required value.
public class AchievementManager
{
	private List<DataAchievement> mAchievements;

	public void CacheValues(List<DataAchievement> achievements)
	{
		mAchievements = achievements;
	}

	public void CheckAchievementProgress(int statType)
	{
		foreach (DataAchievement data in mAchievements)
		{
			DefAchievement def = data.achievementDef;
			if (!data.isFinished && def.isUsed && def.gameStatTypeDefId == statType && PlayerDataManager.Instance.ReadStat(statType) >= def.requiredValue)
			{
				data.isFinished = true;
				data.syncedInGameCenter = false;
				Session.Log("Achievement complete: " + def.defId);
				PlayerDataManager.Instance.ModifyAchievementPointsStat(def.achievementPoints);
				GameCenterManagerBase.manager.ReportAchievementComplete(def);
				CheckAchievementProgress((int)GameStatType.ACHIEVEMENT_POINTS);
			}
		}
	}

	public void RecordAchievementSyncSuccess(string achievementId)
	{
		foreach (DataAchievement data in mAchievements)
		{
			DefAchievement def = data.achievementDef;
			if (def.gameCenterId == achievementId)
			{
				data.syncedInGameCenter = true;
				data.lastValueWhenSyncedToGameCenter = PlayerDataManager.Instance.ReadStat(def.gameStatTypeDefId);
			}
		}
	}

	public void UpdateStatsBeforeBattle()
	{
		foreach (DataAchievement data in mAchievements)
		{
			if (!data.isFinished)
			{
				data.numGamesActive++;
			}
		}
	}

	public void UpdateStatsAfterBattle(int playtimeS)
	{
		foreach (DataAchievement data in mAchievements)
		{
			if (!data.isFinished)
			{
				data.secondsActive += playtimeS;
			}
		}
	}

	public void CheckAchievementProgressAddedInUpdate()
	{
		foreach (DataAchievement data in mAchievements)
		{
			if (data.addedInUpdate)
			{
				data.addedInUpdate = false;
				CheckAchievementProgress(data.achievementDef.gameStatTypeDefId);
			}
		}
	}
}
