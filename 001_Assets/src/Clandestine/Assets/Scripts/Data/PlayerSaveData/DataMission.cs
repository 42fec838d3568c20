/*
 * Holds one mission's progress in a save, plus a list of its match data built from the mission
 * definition's match definitions. Every accessor builds that list on first use. Completion is
 * counted over the list, and SetCompleted marks the mission done and increments its per-operation
 * stats.
 */
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class DataMission
{
	public int missionDefId;
	public bool isUnlocked;
	public bool isComplete;
	public float x;
	public float y;
	public float z;
	/// <summary>
	/// Excluded from serialization, so it is null after loading and rebuilt on first access.
	/// </summary>
	[NonSerialized]
	private List<DataMatch> mMatches;

	public DataMission()
	{
	}

	public void Init(int missionDefId, bool isUnlocked)
	{
		this.missionDefId = missionDefId;
		this.isUnlocked = isUnlocked;
		this.isComplete = false;
	}

	public DataMatch GetMatchData(int matchDefId)
	{
		if (this.mMatches == null)
		{
			this.CacheMatchData();
		}
		// Linear search. When no match has the ID, it logs and returns null.
		IEnumerator enumerator = this.mMatches.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				DataMatch dataMatch = (DataMatch)enumerator.Current;
				if (dataMatch.matchDefId == matchDefId)
				{
					return dataMatch;
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		Debug.LogError("DataMission.GetMatchData could not find a match with match def ID {0}", matchDefId);
		return null;
	}

	public List<DataMatch> GetMatches()
	{
		if (this.mMatches == null)
		{
			this.CacheMatchData();
		}
		return this.mMatches;
	}

	public DataMatch GetMatchWithSubNumber(int subNumber)
	{
		if (this.mMatches == null)
		{
			this.CacheMatchData();
		}
		// subNumber is 1-based: 1 returns the first match. A value outside 1 to Count throws from
		// the List indexer.
		return this.mMatches[subNumber - 1];
	}

	private void CacheMatchData()
	{
		if (this.mMatches == null)
		{
			this.mMatches = new List<DataMatch>();
			// The list follows the order of GetMatchDefs and holds each definition's own matchData
			// object.
			using (List<DefMatch>.Enumerator enumerator = this.missionDef.GetMatchDefs().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DefMatch matchDef = enumerator.Current;
					this.mMatches.Add(matchDef.matchData);
				}
			}
		}
	}

	public int numMatchesComplete
	{
		get
		{
			if (this.mMatches == null)
			{
				this.CacheMatchData();
			}
			int numComplete = 0;
			IEnumerator enumerator = this.mMatches.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					DataMatch dataMatch = (DataMatch)enumerator.Current;
					if (dataMatch.isComplete)
					{
						numComplete++;
					}
				}
			}
			finally
			{
				IDisposable disposable;
				if ((disposable = (enumerator as IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
			return numComplete;
		}
	}

	public int numMatches
	{
		get
		{
			if (this.mMatches == null)
			{
				this.CacheMatchData();
			}
			return this.mMatches.Count;
		}
	}

	public void SetCompleted()
	{
		this.isComplete = true;
		this.UpdateCompletionStats();
	}

	private void UpdateCompletionStats()
	{
		// Missions 1 to 8 each increment their own counter. Mission 7 also counts a campaign
		// completion and turns on difficulty select mode. Any other ID changes nothing.
		switch (this.missionDefId)
		{
		case 1:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_1, 1);
			break;
		case 2:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_2, 1);
			break;
		case 3:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_3, 1);
			break;
		case 4:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_4, 1);
			break;
		case 5:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_5, 1);
			break;
		case 6:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_6, 1);
			break;
		case 7:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_7, 1);
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_CAMPAIGN_COMPLETED, 1);
			Singleton<PlayerDataManager>.Instance.difficultySelectMode = true;
			break;
		case 8:
			Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NUM_TIMES_OPERATION_COMPLETED_8, 1);
			break;
		}
	}

	public DefMission missionDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetMissionDef(this.missionDefId);
		}
	}

	public bool allMatchesComplete
	{
		get
		{
			if (this.mMatches == null)
			{
				this.CacheMatchData();
			}
			// A mission with no matches counts as complete, since 0 equals 0.
			return this.numMatchesComplete == this.mMatches.Count;
		}
	}
}
