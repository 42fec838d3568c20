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
		float num = 0f;
		for (int i = 0; i < this.numPurchased; i++)
		{
			num += this.edcArrayUpgradeDef.GetBonus(i);
		}
		return num;
	}

	public DefEdcArrayUpgrade edcArrayUpgradeDef
	{
		get
		{
			return Singleton<DefDataManager>.Instance.GetEdcArrayUpgradeDef(this.edcArrayUpgradeDefId);
		}
	}
}
