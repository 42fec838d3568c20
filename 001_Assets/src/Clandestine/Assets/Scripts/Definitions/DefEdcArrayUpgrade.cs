/*
 * Defines one upgrade track for an EDC array, with per-level bonuses in level0 to level4 and
 * per-level costs in level0Cost to level4Cost. On first use, CacheBonuses and CacheCosts read
 * those properties by name through GetProperty into lists. The player's numPurchased, fetched
 * through PlayerDataManager, decides how many levels count. DefEdcArray adds GetTotalBonus into
 * its stats and NanosSpent into its upgrade cost.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DefEdcArrayUpgrade : DefBase 
{
	public int defId { get; private set; }
	public int edcArrayDefId { get; private set; }
	public int upgradeType { get; private set; }
	public float level0 { get; private set; }
	public float level1 { get; private set; }
	public float level2 { get; private set; }
	public float level3 { get; private set; }
	public float level4 { get; private set; }
	public int level0Cost { get; private set; }
	public int level1Cost { get; private set; }
	public int level2Cost { get; private set; }
	public int level3Cost { get; private set; }
	public int level4Cost { get; private set; }

	public string name { get { return Localization.Get(string.Format("EdcArrayUpgradeTypeName_{0}", this.upgradeType)); } }

	/// <summary>
	/// Builds the localized effect text for one level, replacing [value] with the absolute bonus
	/// formatted as "0.##". For FireRate, the delay bonus becomes a change in attacks per second:
	/// attackDelay 0.5 with a bonus of -0.1 gives 2 - 1/0.4 = -0.5, shown as "0.5". BuffType1,
	/// BuffType2 and Armor bonuses are scaled by 100.
	/// </summary>
	public string GetEffectDescription(int level)
	{
		string text = Localization.Get(string.Format("EdcArrayUpgradeTypeEffect_{0}", this.upgradeType));
		float bonus = GetBonus(level);
		
		DefEdcArray edcArrayDef = Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayDefId);
		float edcArrayDps = edcArrayDef.dps;

		bool showDps = false;
		switch ((EdcArrayUpgradeType)this.upgradeType)
		{
			case EdcArrayUpgradeType.Damage:		// Display increments.
			case EdcArrayUpgradeType.Heal:
				if( !Constants.RELEASE_BUILD )	// keep hidden for now.
				{
					edcArrayDps *= (bonus + edcArrayDef.damage)/(float)edcArrayDef.damage;
					showDps = true;
				}
				break;
			case EdcArrayUpgradeType.FireRate:
				if( !Constants.RELEASE_BUILD )	// keep hidden for now.
				{
					edcArrayDps *= 1/((edcArrayDef.attackDelay + bonus) / edcArrayDef.attackDelay);
					showDps = true;
				}
				float totalAttacksPerSecond = 1 / edcArrayDef.attackDelay;
				bonus = totalAttacksPerSecond - (1 / (edcArrayDef.attackDelay + bonus));
				break;
			case EdcArrayUpgradeType.EffectDuration:		// currently affects Merlin only.
				if( !Constants.RELEASE_BUILD )	// keep hidden for now.
				{
					float baseEffectDuration = DefEdcArray.MERLIN_BASE_EFFECT_DURATION + edcArrayDef.UpgradeAmount(EdcArrayUpgradeType.EffectDuration);					
					edcArrayDps *= (bonus + baseEffectDuration) / baseEffectDuration;
					showDps = true;
				}
				break;
			case EdcArrayUpgradeType.BuffType1:
			case EdcArrayUpgradeType.BuffType2:
			case EdcArrayUpgradeType.Armor:
				bonus *= 100;
				break;
		}

		return text.Replace("[value]", Mathf.Abs(bonus).ToString("0.##"));
	}

	[System.NonSerialized] private List<float> mBonuses;
	public float GetBonus(int level)
	{
		if (mBonuses == null)
		{
			CacheBonuses();
		}
		// level is a zero-based index into the cached bonuses; an index past the end throws.
		return mBonuses[level];
	}

	public float GetTotalBonus()
	{
		if (mBonuses == null)
		{
			CacheBonuses();
		}

		float retVal = 0f;
		// Adds the bonuses of the first numPurchased levels, so bonuses of 1, 2 and 3 with two
		// bought give 3.
		for (int i = 0; i < this.edcArrayUpgradeData.numPurchased; i++)
		{
			retVal += mBonuses[i];
		}
		return retVal;
	}

	private void CacheBonuses()
	{
		mBonuses = new List<float>();
		System.Object returnValue = null;
		int i = 0;
		// Reads level0, level1 and so on until GetProperty returns null; the number of values
		// found sets how many bonus levels exist.
		do
		{
			returnValue = this.GetProperty(string.Format("level{0}", i));
			if (returnValue != null)
			{
				mBonuses.Add(float.Parse(returnValue.ToString()));
			}
			i++;
		} while (returnValue != null);
	}

	[System.NonSerialized] private List<int> mCosts;
	/// <summary>
	/// Returns the price of the next level given how many are already bought, so numPurchased 0
	/// gives level0Cost.
	/// </summary>
	public int GetCost(int numPurchased)
	{
		if (mCosts == null)
		{
			CacheCosts();
		}
		return mCosts[numPurchased];
	}

	/// <summary>
	/// Total spent for numPurchased levels: the sum of their costs from index 0 upward.
	/// </summary>
	public int NanosSpent(int numPurchased)
	{
		int retval = 0;
		for (int i = 0; i < numPurchased; i++)
		{
			retval += this.GetCost(i);
		}
		return retval;
	}
	
	private void CacheCosts()
	{
		mCosts = new List<int>();
		System.Object returnValue = null;
		int i = 0;
		// Same name-driven loop as CacheBonuses, using the level{i}Cost names.
		do
		{
			returnValue = this.GetProperty(string.Format("level{0}Cost",i));
			if (returnValue != null)
			{
				mCosts.Add(int.Parse(returnValue.ToString()));
			}
			i++;
		} while (returnValue != null);
	}

	/// <summary>
	/// maxLevel and SoldOut are both based on the number of cost values, not bonus values.
	/// </summary>
	public int maxLevel 
	{
		get 
		{ 
			if (mCosts == null)
			{
				CacheCosts();
			}		
			return mCosts.Count;
		}
	}

	public bool SoldOut()
	{
		if (mCosts == null)
		{
			CacheCosts();
		}		
		return this.edcArrayUpgradeData.numPurchased >= mCosts.Count;			
	}

	/// <summary>
	/// Looked up again on each access: the owning array's player data, indexed by this upgrade's
	/// defId.
	/// </summary>
	public DataEdcArrayUpgrade edcArrayUpgradeData { get { return Singleton<PlayerDataManager>.Instance.GetEdcArrayData(edcArrayDefId).edcArrayUpgradeData[defId]; } }
}
