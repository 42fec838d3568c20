/*
 * Stores an actor's stats as a list of floats indexed by the integer values of several enum types,
 * with helpers for hit points. The constructor fills LastValue + 1 zeros, so any index from 0 to
 * LastValue is valid. Because the enums share these slots, equal values from different enums
 * address the same stat.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ActorStatTypeWrapper
{
  /// <summary>
  /// With 10, the list holds 11 slots; a change only affects instances constructed afterwards.
  /// </summary>
  public static int LastValue = 10;
}

public class ActorStats
{
    public ActorStats()
    {
      mStats = new List<float>();
      for(int i = 0; i <= ActorStatTypeWrapper.LastValue; i++)
      {
        mStats.Add(0);
      }
    }

  public void Reset()
  {
    for(int i = 0; i < mStats.Count; i++)
    {
      mStats[i] = 0;
    }
  }

    public float curHp
    {
        get
        {
            return mStats[(int)NavitaStatType.CurHp];
        }
        set
        {
            // Clamped to between 0 and maxHp, so maxHp must be set first; with maxHp 0, any value
            // becomes 0.
            mStats[(int)NavitaStatType.CurHp] = Mathf.Clamp(value, 0, maxHp);
        }
    }

    public float maxHp
    {
        get
        {
            return mStats[(int)NavitaStatType.MaxHp]; 
        }
        set
        {
            mStats[(int)NavitaStatType.MaxHp] = value;
        }
    }

    public void Set(NavitaStatType statType, float value)
    {
      mStats[(int)statType] = value;
    }

    public void Set(EdcArrayStatType statType, float value)
    {
      mStats[(int)statType] = value;
    }

    public void Set(PulsarStatType statType, float value)
    {
      mStats[(int)statType] = value;
    }

    public void Set(ActorStatType statType, float value)
    {
      mStats[(int)statType] = value;
    }

    public void Set(int statType, float value)
    {
      mStats[statType] = value;
    }

    public float Get(int statType)
    {
      return mStats[statType];
    }

    public float Get(NavitaStatType statType)
    {
      return mStats[(int)statType];
    }

    public float Get(EdcArrayStatType statType)
    {
      return mStats[(int)statType];
    }

    public float Get(PulsarStatType statType)
    {
      return mStats[(int)statType];
    }

    public float Get(ActorStatType statType)
    {
      return mStats[(int)statType];
    }

    public bool HasMaxHP
    {
        get
        {
            return curHp >= maxHp;
        }
    }

    public float PercentHealth()
    {
        // With maxHp 0 the float division yields NaN or infinity rather than throwing.
        return (curHp / maxHp);
    }

    public bool IsFullHp()
    {
        return PercentHealth() >= 1;
    }

    public bool IsAlive()
    {
        return curHp > 0;
    }

    public void GiveFullHp()
    {
        curHp = maxHp;
    }

    public void ModifyHp(float delta)
    {
        // For example, cur 80, max 100 and delta 50 give 100; the setter clamps again too.
        curHp = Mathf.Clamp(curHp + delta, 0, maxHp);
    }

    List<float> mStats;
}

public enum ActorStatType
{
    /// <summary>
    /// These ten values, 0 to 9, fit in the 11 slots.
    /// </summary>
    CurHp, MaxHp, Armor, MoveSpeed, Damage1, Damage2, AttackDelay1, AttackDelay2, Range1, Range2
}
