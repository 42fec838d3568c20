/*
 * Keeps integer stats keyed by their GameStatType number. Init creates an entry for each number
 * from 0 through GameStatTypeWrapper.LastValue. The writers replace, raise only, lower only or add
 * to a value. The text builders walk indices 0 to Count-1 and emit one line per stat, so they rely
 * on the keys running contiguously from zero.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DataStats
{
	public Dictionary<int, int> Data;

	public DataStats()
	{
	}

	public void Init()
	{
		this.Data = new Dictionary<int, int>();
		for (int i = 0; i <= GameStatTypeWrapper.LastValue; i++)
		{
			this.Data.Add(i, 0);
		}
	}

	public void WriteValue(GameStatType statType, int value)
	{
		// Indexer assignment adds the key if it is missing. The other accessors read first and
		// throw KeyNotFoundException for an absent key.
		this.Data[(int)statType] = value;
	}

	public bool WriteValueIfSmaller(GameStatType statType, int value)
	{
		// Returns whether the value changed. An equal value is not written.
		if (value < this.Data[(int)statType])
		{
			this.Data[(int)statType] = value;
			return true;
		}
		else
		{
			return false;
		}
	}

	public bool WriteValueIfLarger(GameStatType statType, int value)
	{
		// Returns whether the value changed. An equal value is not written.
		if (value > this.Data[(int)statType])
		{
			this.Data[(int)statType] = value;
			return true;
		}
		else
		{
			return false;
		}
	}

	public void ModifyValue(GameStatType statType, int delta)
	{
		this.Data[(int)statType] += delta;
	}

	public int ReadValue(GameStatType statType)
	{
		return this.Data[(int)statType];
	}

	public static string GetStatName(GameStatType type)
	{
		// The lookup key is the stat's number, so stat 5 reads "GameStatType_5".
		return Localization.Get("GameStatType_" + (int)type);
	}

	public string GetStatNames(bool includeAll = false)
	{
		string text = string.Empty;
		for (int i = 0; i < this.Data.Count; i++)
		{
			// GetStatNames and GetStatValues apply the same filter, so their lines pair up one to
			// one.
			if (includeAll || (!includeAll && Singleton<DefDataManager>.Instance.GetGameStatTypeDef(i).showOnStatsScreen))
			{
				text += string.Format("{0}\n", DataStats.GetStatName((GameStatType)i));
			}
		}
		return text;
	}

	public string GetStatValues(bool includeAll = false)
	{
		string text = string.Empty;
		for (int i = 0; i < this.Data.Count; i++)
		{
			if (includeAll || (!includeAll && Singleton<DefDataManager>.Instance.GetGameStatTypeDef(i).showOnStatsScreen))
			{
				text += string.Format("{0}\n", GameStatTypeWrapper.FormatValueForDisplay((GameStatType)i, this.Data[i]));
			}
		}
		return text;
	}

	public override string ToString()
	{
		string text = string.Empty;
		for (int i = 0; i < this.Data.Count; i++)
		{
			// Uses the enum member name instead of localized text.
			text += string.Format("{0}: {1}\n", Enum.GetName(typeof(GameStatType), (GameStatType)i), this.Data[i]);
		}
		return text;
	}

	public void DumpStats()
	{
	}
}
