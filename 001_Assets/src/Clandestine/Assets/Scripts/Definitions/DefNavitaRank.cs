[System.Serializable]
public class DefNavitaRank : DefBase 
{
	public int defId { get; private set; }
	public int navitaDefId { get; private set; }
	public float maxHp { get; private set; }
	public float armor { get; private set; }
	public float moveSpeed { get; private set; }
	public float damage1 { get; private set; }
	public float damage2 { get; private set; }
	public float attackDelay1 { get; private set; }
	public float attackDelay2 { get; private set; }
	public float attackRadius1 { get; private set; }
	public float attackRadius2 { get; private set; }
	public float attackConeAngle1 { get; private set; }
	public float attackConeAngle2 { get; private set; }
	public int buffType1 { get; private set; }
	public float buffValue1 { get; private set; }
	public int buffType2 { get; private set; }
	public float buffValue2 { get; private set; }
	public float buffRadius { get; private set; }
	public int nanoReward { get; private set; }
	public int aeReward { get; private set; }
	public int strength { get; private set; }
}
