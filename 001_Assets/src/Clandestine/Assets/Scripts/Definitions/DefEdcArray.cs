/*
 * Describes one EDC array type and derives its live stats from base values plus the player's
 * purchased upgrades. Each derived property (damage, attackRadius, attackDelay, cost, the buff
 * values and dps) adds UpgradeAmount for one upgrade type. UpgradeAmount gathers, on first use,
 * the DefEdcArrayUpgrade entries whose edcArrayDefId matches this defId, and reads each one's
 * total bonus from player data. Localization keys and icon, sound and prefab names are built from
 * defId. GetDetails turns a def into parallel lists of stat lines and the BuffType each line is
 * tied to, with a per-type case choosing which stats appear.
 */
using System.Collections.Generic;
using ConnectPointV2;
using UnityEngine;

[System.Serializable]
public class DefEdcArray : DefBase
{
	public const float BLACKFLY_BASE_MIN_RANGE = 26f;
	public const float BUSHMASTER_BASE_PROJECTILE_SPEED = 4f;
	public const float MERLIN_BASE_EFFECT_DURATION = 3f;
	public const float SLOTH_BASE_EFFECT_DURATION = 3.5f;
	public const float SLOTH_BASE_EFFECT_FACTOR = 0.4f;

	public int defId { get; private set; }
	public string prefabName { get; private set; }
	
	public string unibillIdSuffix { get; private set; }
	public int baseCost { get; private set; }
	public float refundPercent { get; private set; }
	public bool isOffensive { get; private set; }
	public float buildCooldown { get; private set; }
	public int baseDamage { get; private set; }
	public float baseAttackDelay { get; private set; }
	public float baseAttackRadius { get; private set; }
	public int maxTargets { get; private set; }
	public int buffType { get; private set; }
	public float baseBuffValue { get; private set; }
	public int buffType2 { get; private set; }
	public float baseBuffValue2 { get; private set; }
	public int attackPriority { get; private set; }
	public int targetMode { get; private set; }
	public bool startsUnlocked { get; private set; }
	public int displayOrder { get; private set; }

	/// <summary>
	/// Not serialized; filled on the first read of prefab.
	/// </summary>
	[System.NonSerialized] private GameObject mPrefab;
	/// <summary>
	/// Not serialized, so CacheEdcArrayUpgradeDefs rebuilds it on first use and then keeps it for
	/// the object's life; upgrade defs that reach DefDataManager later are not picked up.
	/// </summary>
	[System.NonSerialized] private List<DefEdcArrayUpgrade> mEdcArrayUpgradeDefs;
	
	/// <summary>
	/// The Damage and Heal bonuses are each truncated to int before being added, so base 10 with a
	/// Damage bonus of 2.7 gives 12; the result may be negative, as the Patcher case in GetDetails
	/// shows.
	/// </summary>
	public int damage { get { return baseDamage + (int)this.UpgradeAmount(EdcArrayUpgradeType.Damage) + (int)UpgradeAmount(EdcArrayUpgradeType.Heal); } }
	public float attackRadius { get { return baseAttackRadius + this.UpgradeAmount(EdcArrayUpgradeType.AttackRadius); } }
	/// <summary>
	/// The FireRate bonus is added to the delay itself, so a negative bonus shortens the delay and
	/// raises attacks per second.
	/// </summary>
	public float attackDelay { get { return baseAttackDelay + this.UpgradeAmount(EdcArrayUpgradeType.FireRate); } }
	/// <summary>
	/// The AeCost bonus is truncated to int before being added to baseCost.
	/// </summary>
	public int cost { get { return baseCost + (int)UpgradeAmount(EdcArrayUpgradeType.AeCost); } }
	/// <summary>
	/// The setter writes the base value, so after buffValue = 0.2 with a purchased bonus of 0.05
	/// the getter returns 0.25.
	/// </summary>
	public float buffValue { get { return this.baseBuffValue + UpgradeAmount(EdcArrayUpgradeType.BuffType1); } set { this.baseBuffValue = value; } }
	public float buffValue2 { get { return this.baseBuffValue2 + UpgradeAmount(EdcArrayUpgradeType.BuffType2); } set { this.baseBuffValue2 = value; } }

	public float dps { 
		get {
			if (this.defId == (int)EdcArrayTypes.Merlin) // Merlin dps is based on duration of effect (Spark plug)
			{
				return this.damage * (1f / this.attackDelay) * maxTargets * (MERLIN_BASE_EFFECT_DURATION + UpgradeAmount(EdcArrayUpgradeType.EffectDuration)); 
			}
			
			// Damage 10, attackDelay 0.5 and maxTargets 3 give 10 * 2 * 3 = 60; with no
			// EffectDuration bonus, the Merlin branch above multiplies that by 3 seconds to give
			// 180. An attackDelay of zero makes 1f / attackDelay infinite.
			return this.damage * (1f / this.attackDelay) * maxTargets;
		}
	}

	public string dpsAsString { get { return FloatToString(dps); } }

	public static string FloatToString(float f)
	{
		// The "#0" format rounds to a whole number with at least one digit: 59.6 becomes "60" and
		// 0.4 becomes "0".
		return f.ToString("#0");
	}
	
	/// <summary>
	/// Returns the total bonus the player has bought for the given upgrade type on this array, or 0
	/// if none of this array's upgrade defs has that type. If several defs share the type, the
	/// total of the last one in the cached list is returned.
	/// </summary>
	public float UpgradeAmount(EdcArrayUpgradeType upgradeType)
	{
		if (mEdcArrayUpgradeDefs == null)
		{
			CacheEdcArrayUpgradeDefs();
		}

		float retVal = 0f;
		foreach (DefEdcArrayUpgrade def in mEdcArrayUpgradeDefs)
		{
			if (def.upgradeType == (int)upgradeType)
			{
				retVal = def.GetTotalBonus();
			}
		}
		return retVal;
	}

	/// <summary>
	/// Store product id: the fixed prefix followed by unibillIdSuffix.
	/// </summary>
	public string unibillId { get { return string.Format("{0}{1}", "com.example.clandestine.", this.unibillIdSuffix); } }
	public string name { get { return Localization.Get("EdcArrayName_" + this.defId); } }
	public string description { get { return Localization.Get("EdcArrayDesc_" + this.defId); } }
	/// <summary>
	/// smallIconName and iconName produce the same string.
	/// </summary>
	public string smallIconName { get { return "edc_array_icon_" + defId; } }
	public string iconName { get { return "edc_array_icon_" + defId; } }
	/// <summary>
	/// Localized AECost text with its [value] placeholder replaced by the upgraded cost.
	/// </summary>
	public string costString { get { return Localization.Get("AECost").Replace("[value]", cost.ToString()); } }
	public string soundNameShot1 { get { return "edc_array_" + defId + "_shot_1"; } }
	public string soundNameShot1Impact { get { return "edc_array_" + defId + "_shot_1_impact"; } }
	public GameObject prefab 
	{
		get
		{
			// A failed load leaves mPrefab null, so Resources.Load runs again on the next access.
			if(mPrefab == null)
			{	
				mPrefab = Resources.Load(prefabName) as GameObject;
			}
			return mPrefab;
		}
	}

	public string attackPriorityName()
	{
		// Both name lookups go through DefDataManager using the stored integer id.
		return Singleton<DefDataManager>.Instance.GetAttackPriorityDef(attackPriority).name;
	}
	
	public string targetModeName()
	{
		return Singleton<DefDataManager>.Instance.GetTargetModeDef(targetMode).name;
	}

	public bool hasBuff1 { get { return buffType != (int) BuffType.None; } }
	public bool hasBuff2 { get { return buffType2 != (int) BuffType.None; } }
	public bool isBuffArray { get { return hasBuff1 || hasBuff2; } }
	/// <summary>
	/// Player-side state for this array, looked up by defId on every access.
	/// </summary>
	public DataEdcArray edcArrayData { get { return Singleton<PlayerDataManager>.Instance.GetEdcArrayData(defId); } }

	public string buffTypeName()
	{
		return Singleton<DefDataManager>.Instance.GetBuffTypeDef(this.buffType).name;
	}

	public string buffType2Name()
	{
		return Singleton<DefDataManager>.Instance.GetBuffTypeDef(this.buffType2).name;
	}

	/// <summary>
	/// Joins the first and second buff descriptions with a newline; a buff type equal to
	/// BuffType.None adds no text of its own.
	/// </summary>
	public string buffDescription
	{
		get {
			string buffDescriptionText = string.Empty;
			if (buffType != (int)BuffType.None) {
				buffDescriptionText += GetBuffDescription(this.buffType, this.buffValue);
			}

			if (buffDescriptionText != string.Empty) {
				buffDescriptionText += "\n";
			}

			if (buffType2 != (int)BuffType.None) {
				buffDescriptionText += GetBuffDescription(this.buffType2, this.buffValue2);
			}

			return buffDescriptionText;
		}
	}

	/// <summary>
	/// Fills the localized BuffDescription template: [buff] becomes the buff's localized name, and
	/// [value] depends on the type. Armor shows the value truncated to int (5.8 gives "5"). The
	/// percentage types pass the value times 100 to Helpers.Format with 0, so 0.15 is passed as 15.
	/// None and MoveSpeed leave [value] as it is.
	/// </summary>
	public string GetBuffDescription(int edcBuffType, float edcBuffValue)
	{
		string text = Localization.Get("BuffDescription");
		text = text.Replace("[buff]", Localization.Get("EdcArrayDetailsBuff_" + edcBuffType));
		switch ((BuffType)edcBuffType)
		{
			case BuffType.None:
			case BuffType.MoveSpeed:
				break;
			case BuffType.Armor:
				text = text.Replace("[value]", ((int)edcBuffValue).ToString());
				break;
			case BuffType.MaxHp:
			case BuffType.AttackDelay:
			case BuffType.Damage:
			case BuffType.RangeRadius:
				text = text.Replace("[value]", Helpers.Format(edcBuffValue * 100, 0));
				break;
		}
		return text;
	}

	// Upgrades
	public List<DefEdcArrayUpgrade> GetEdcArrayUpgradeDefs()
	{
		if (mEdcArrayUpgradeDefs == null)
		{
			CacheEdcArrayUpgradeDefs();
		}
		return mEdcArrayUpgradeDefs;
	}

	/// <summary>
	/// Adds up, across this array's upgrades, the cost of every level the player has bought; level
	/// costs of 100 and 200 with two purchased add 300.
	/// </summary>
	public int GetTotalEdcArrayUpgradeCost()
	{
		int cost = 0;
		var upgradeDefs = GetEdcArrayUpgradeDefs();
		foreach(var upgradeDef in upgradeDefs)
		{
			cost += upgradeDef.NanosSpent(upgradeDef.edcArrayUpgradeData.numPurchased);
		}
		return cost;
	}

	/// <summary>
	/// Counts purchased levels across all of this array's upgrades.
	/// </summary>
	public int GetNumUpgradesPurchased()
	{
		int purchased = 0;
		var upgradeDefs = GetEdcArrayUpgradeDefs();
		foreach(var upgradeDef in upgradeDefs)
		{
			purchased += upgradeDef.edcArrayUpgradeData.numPurchased;
		}
		return purchased;
	}

	/// <summary>
	/// Clears each upgrade's purchased count in player data, so every derived stat returns to its
	/// base value on the next read. Nothing here gives back the spent cost;
	/// GetTotalEdcArrayUpgradeCost can be read before the reset to find it.
	/// </summary>
	public void ResetUpgrades()
	{
		var upgradeDefs = GetEdcArrayUpgradeDefs();
		foreach (var upgradeDef in upgradeDefs)
		{
			upgradeDef.edcArrayUpgradeData.numPurchased = 0;
		}
	}
	
	private void CacheEdcArrayUpgradeDefs()
	{
		// A fresh list keeps this array's upgrades in the order DefDataManager returns them.
		this.mEdcArrayUpgradeDefs = new List<DefEdcArrayUpgrade>();
		foreach(DefEdcArrayUpgrade def in Singleton<DefDataManager>.Instance.GetEdcArrayUpgradeDefs())
		{
			if(def.edcArrayDefId == this.defId)
			{
				mEdcArrayUpgradeDefs.Add(def);
			}
		}
	}

	/// <summary>
	/// Result of GetDetails. stats and buffTypes are filled together, so index i of buffTypes is
	/// the buff tied to stat line i, with BuffType.None where no buff applies.
	/// </summary>
	public struct EdcArrayDetails
	{
		public string name;
		public string description;
		public List<string> stats;
		public List<BuffType> buffTypes;
	}

	/// <summary>
	/// Values match defId, so dps and GetDetails can cast a defId to this enum.
	/// </summary>
	public enum EdcArrayTypes
	{
		Blackfly = 1,
		Bumblebee = 2,
		Matrix = 3,
		Patcher = 4,
		Stratus = 5,
		Wargame = 6,
		Gargamel = 7,
		Bushmaster = 8,
		Valkyrie = 9,
		Merlin = 10,
		Sloth = 11,
		Gnat = 12
	}
	
	public static EdcArrayDetails GetDetails(int edcArrayDefId)
	{
		DefEdcArray def = Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayDefId);
			
		EdcArrayDetails details;
		details.stats = new List<string>();
		details.buffTypes = new List<BuffType>();

		details.name = def.name;
		details.description = def.description;
		// An attackDelay of 0.5 gives 2 attacks per second, which is passed to Helpers.Format with
		// 2.
		float attacksPerSecond = 1 / def.attackDelay;
															
		// Matrix, Stratus, Gargamel and Valkyrie have no case here and fall to default. That case
		// replaces name and description with placeholder text and leaves both lists empty.
		switch ((DefEdcArray.EdcArrayTypes)edcArrayDefId)
		{
			case DefEdcArray.EdcArrayTypes.Blackfly:
				details.stats.Add(Localization.Get("EdcArrayDetails_0").Replace("[damage]", def.damage.ToString()));
				details.buffTypes.Add(BuffType.Damage);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_2").Replace("[rate]", Helpers.Format(attacksPerSecond, 2)));
				details.buffTypes.Add(BuffType.AttackDelay);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);
				
				// Minimum range is the constant 26 plus any MinRadius bonus, so a bonus of 2 shows
				// 28.
				details.stats.Add(Localization.Get("EdcArrayDetails_6").Replace("[range]", (BLACKFLY_BASE_MIN_RANGE + def.UpgradeAmount(EdcArrayUpgradeType.MinRadius)).ToString()));
				details.buffTypes.Add(BuffType.None);
				break;
			case DefEdcArray.EdcArrayTypes.Bumblebee:
				details.stats.Add(Localization.Get("EdcArrayDetails_0").Replace("[damage]", def.damage.ToString()));
				details.buffTypes.Add(BuffType.Damage);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_2").Replace("[rate]", Helpers.Format(attacksPerSecond, 2)));
				details.buffTypes.Add(BuffType.AttackDelay);
			
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_9").Replace("[targets]", def.maxTargets.ToString()));
				details.buffTypes.Add(BuffType.None);
				break;
			case DefEdcArray.EdcArrayTypes.Gnat:
				
				details.stats.Add(Localization.Get("EdcArrayDetails_0").Replace("[damage]", def.damage.ToString()));
				details.buffTypes.Add(BuffType.Damage);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_2").Replace("[rate]", Helpers.Format(attacksPerSecond, 2)));
				details.buffTypes.Add(BuffType.AttackDelay);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);

				// Gnat lists its upgraded cost where Bumblebee lists a target count.
				details.stats.Add(Localization.Get("EdcArrayDetails_3").Replace("[cost]", def.cost.ToString()));
				details.buffTypes.Add(BuffType.None);						
				break;
			case DefEdcArray.EdcArrayTypes.Patcher:

				details.stats.Add(Localization.Get("EdcArrayDetails_4").Replace("[hp]", (-def.damage).ToString()));  //details.damage can be negative.
				details.buffTypes.Add(BuffType.Damage);

				details.stats.Add(Localization.Get("EdcArrayDetails_11").Replace("[dps]", FloatToString(-def.dps))); // prevent dps being displayed as Negative zero.
				details.buffTypes.Add(BuffType.None);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_2").Replace("[rate]", Helpers.Format(attacksPerSecond, 2)));
				details.buffTypes.Add(BuffType.AttackDelay);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);
				break;
			case DefEdcArray.EdcArrayTypes.Wargame:
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);

				// Wargame shows no damage line; its buff text is a single entry that may hold two
				// buffs joined by a newline.
				details.stats.Add(def.buffDescription);
				details.buffTypes.Add(BuffType.None);
				break;
			case DefEdcArray.EdcArrayTypes.Bushmaster:
				details.stats.Add(Localization.Get("EdcArrayDetails_0").Replace("[damage]", def.damage.ToString()));
				details.buffTypes.Add(BuffType.Damage);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_2").Replace("[rate]", Helpers.Format(attacksPerSecond, 2)));
				details.buffTypes.Add(BuffType.AttackDelay);
				
				// Projectile speed is the constant 4 plus any ProjectileSpeed bonus.
				details.stats.Add(Localization.Get("EdcArrayDetails_8").Replace("[speed]", (BUSHMASTER_BASE_PROJECTILE_SPEED + def.UpgradeAmount(EdcArrayUpgradeType.ProjectileSpeed)).ToString()));
				details.buffTypes.Add(BuffType.None);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);
				break;
			case DefEdcArray.EdcArrayTypes.Merlin:
				details.stats.Add(Localization.Get("EdcArrayDetails_0").Replace("[damage]", def.damage.ToString()));
				details.buffTypes.Add(BuffType.Damage);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_2").Replace("[rate]", Helpers.Format(attacksPerSecond, 2)));
				details.buffTypes.Add(BuffType.AttackDelay);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);
				
				// Uses the same 3-second base as the Merlin dps formula, plus the EffectDuration
				// bonus.
				details.stats.Add(Localization.Get("EdcArrayDetails_5").Replace("[seconds]", (MERLIN_BASE_EFFECT_DURATION + def.UpgradeAmount(EdcArrayUpgradeType.EffectDuration)).ToString()));
				details.buffTypes.Add(BuffType.None);
				break;
			case DefEdcArray.EdcArrayTypes.Sloth:
				details.stats.Add(Localization.Get("EdcArrayDetails_1").Replace("[range]", def.attackRadius.ToString()));
				details.buffTypes.Add(BuffType.RangeRadius);
				
				details.stats.Add(Localization.Get("EdcArrayDetails_5").Replace("[seconds]", (SLOTH_BASE_EFFECT_DURATION + def.UpgradeAmount(EdcArrayUpgradeType.EffectDuration)).ToString()));
				details.buffTypes.Add(BuffType.None);

				// The slow fraction times 100: the base 0.4 alone shows 40.
				var text = ((SLOTH_BASE_EFFECT_FACTOR + def.UpgradeAmount(EdcArrayUpgradeType.SlowPercent)) * 100).ToString();
				details.stats.Add(Localization.Get("EdcArrayDetails_7").Replace("[percent]", text));
				details.buffTypes.Add(BuffType.None);
				break;
			default:
				details.name = "Unknown";
				details.description = "DefId: " + edcArrayDefId + " not found";
				break;
		}
		
		return details;
	}
}
