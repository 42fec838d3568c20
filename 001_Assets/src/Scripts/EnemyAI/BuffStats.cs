/*
 * Stores one float value and one buffed flag for each BuffType, indexed by the enum's integer
 * value. Both lists hold LastValue + 1 entries, so a value of 6 covers None through MoveSpeed.
 * Reset zeroes every entry without resizing the lists.
 */
using System.Collections.Generic;

public class BuffStats
{
	public List<bool> mBuffed;
	private List<float> mStats;

	public BuffStats()
	{
		mStats = new List<float>();
		mBuffed = new List<bool>();
		for (int i = 0; i <= BuffTypeWrapper.LastValue; ++i)
		{
			mStats.Add(0);
			mBuffed.Add(false);
		}
	}

	public void Reset()
	{
		for (int i = 0; i < mStats.Count; ++i)
		{
			mStats[i] = 0;
			mBuffed[i] = false;
		}
	}

	public void Set(BuffType buffType, float value)
	{
		mStats[(int)buffType] = value;
	}

	public float Get(int buffType)
	{
		return mStats[buffType];
	}

	public float Get(BuffType buffType)
	{
		return mStats[(int)buffType];
	}

	public void Modify(int buffType, float delta)
	{
		mStats[buffType] += delta;
	}

	public void Modify(BuffType buffType, float delta)
	{
		mStats[(int)buffType] += delta;
	}

	public int numStats
	{
		get { return mStats.Count; }
	}
}

public static class BuffTypeWrapper
{
	/// <summary>
	/// This has to equal the highest BuffType value; it sets the list size for each BuffStats
	/// created afterwards.
	/// </summary>
	public static int LastValue = 6;
}

public enum BuffType
{
	None, NULL = None, MaxHp, Armor, AttackDelay, Damage, RangeRadius, MoveSpeed
}
