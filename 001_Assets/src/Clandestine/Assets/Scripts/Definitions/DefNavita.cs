/*
 * Defines one navita type: its prefab, localized name and description, sound names built from
 * defId, and its ranks. On first use, rank defs are gathered from DefDataManager by navitaDefId
 * and cached with an empty slot at index 0, so a rank number indexes the list directly. The buff
 * name and description methods read the buff type and value from that rank def.
 */
using System.Collections.Generic;
using ConnectPointV2;
using UnityEngine;

[System.Serializable]
public class DefNavita : DefBase
{
	public int defId { get; private set; }
	public string prefabName { get; private set; }

	
	public string name { get { return Localization.Get("NavitaName_" + defId); } private set { } }
	public string description { get { return Localization.Get("NavitaDesc_" + defId); } }
	public string soundNameAbility1 { get { return "navita_" + defId + "_ability_1"; } }
	public string soundNameDeath { get { return "navita_" + defId + "_death"; } }
	public string soundNameAbility1Impact { get { return "navita_" + defId + "_ability_1_impact"; } }
	public string soundNameAbility2 { get { return "navita_" + defId + "_ability_2"; } }
	public string soundNameAbility2Impact { get { return "navita_" + defId + "_ability_2_impact"; } }

	[System.NonSerialized] private GameObject mPrefab;
	public GameObject prefab 
	{
		get 
		{
			// A failed load leaves mPrefab null, so loading is tried again on the next access.
			if(mPrefab == null)
			{	
				mPrefab = Resources.Load(prefabName) as GameObject;
			}
			return mPrefab;
		}
	}
	
	public string GetBuffTypeName1(int rank)
	{
		return Singleton<DefDataManager>.Instance.GetBuffTypeDef(this.GetRankDef(rank).buffType1).name;
	}
	
	public string GetBuffTypeName2(int rank)
	{
		return Singleton<DefDataManager>.Instance.GetBuffTypeDef(this.GetRankDef(rank).buffType2).name;
	}

	public string GetBuffDescription1(int rank)
	{
		DefNavitaRank rankDef = this.GetRankDef(rank);
		return InternalGetBuffDescription(rankDef.buffType1, rankDef.buffValue1);
	}

	public string GetBuffDescription2(int rank)
	{
		DefNavitaRank rankDef = this.GetRankDef(rank);
		return InternalGetBuffDescription(rankDef.buffType2, rankDef.buffValue2);
	}

	/// <summary>
	/// Same template filling as the EDC array buff text: Armor is truncated to int, percentage
	/// types are multiplied by 100, and None and MoveSpeed leave [value] in place.
	/// </summary>
	private string InternalGetBuffDescription(int buffType, float buffValue)
	{
		string text = Localization.Get("BuffDescription");
		text = text.Replace("[buff]", Localization.Get("EdcArrayDetailsBuff_" + buffType));
		switch ((BuffType)buffType)
		{
			case BuffType.None:
			case BuffType.MoveSpeed:
				break;
			case BuffType.Armor:
				text = text.Replace("[value]", ((int)buffValue).ToString());
				break;
			case BuffType.MaxHp:
			case BuffType.AttackDelay:
			case BuffType.Damage:
			case BuffType.RangeRadius:
				text = text.Replace("[value]", Helpers.Format(buffValue * 100, 0));
				break;
		}
		return text;
	}

	public enum NavitaTypes
	{
		Binder = 1,
		Deadbolt = 2,
		Scourger = 3,
		Proliferator = 4,
		Blockader = 5,
		Harvester = 6,
		Scrambler = 7
	}
	
	[System.NonSerialized] private List<DefNavitaRank> mRanks;

	public DefNavitaRank GetRankDef(int rankNumber)
	{
		if (mRanks == null)
		{
			CacheRankDefs();
		}
		// Rank 0 returns the null placeholder, so the buff methods throw for it; a rank beyond the
		// last cached def also throws.
		return mRanks[rankNumber];
	}

	public List<DefNavitaRank> GetRankDefs()
	{
		if (mRanks == null)
		{
			CacheRankDefs();
		}
		return mRanks;
	}

	private void CacheRankDefs()
	{
		if (mRanks == null)
		{
			mRanks = new List<DefNavitaRank>();
			// The null entry shifts the list so the first matching def is rank 1; callers of
			// GetRankDefs see that null entry too.
			mRanks.Add(null);
			foreach(DefNavitaRank def in Singleton<DefDataManager>.Instance.GetNavitaRankDefs())
			{
				if(def.navitaDefId == this.defId)
				{
					mRanks.Add(def);
				}
			}
		}
	}
}
