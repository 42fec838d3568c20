/*
 * Saved purchase count for one upgrade definition, with a total bonus derived from the definition.
 */
using System;

[Serializable]
public class DataEdcArrayUpgrade
{
	public int edcArrayUpgradeDefId;
	public int numPurchased;

	public DataEdcArrayUpgrade()
	{
	}

	public void Init(int edcArrayUpgradeDefId)
	{
		this.edcArrayUpgradeDefId = edcArrayUpgradeDefId;
		this.numPurchased = 0;
	}

	public float GetTotalBonus()
	{
		float totalBonus = 0f;
		// Each purchased level adds its own bonus. Three purchases add GetBonus(0), GetBonus(1)
		// and GetBonus(2), and zero purchases give 0.
		for (int i = 0; i < this.numPurchased; i++)
		{
			totalBonus += this.edcArrayUpgradeDef.GetBonus(i);
		}
		return totalBonus;
	}

	public DefEdcArrayUpgrade edcArrayUpgradeDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetEdcArrayUpgradeDef(this.edcArrayUpgradeDefId);
		}
	}
}
