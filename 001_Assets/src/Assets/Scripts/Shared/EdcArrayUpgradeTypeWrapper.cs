/// <summary>
/// Holds a writable static integer, LastValue, starting at 10, next to the EdcArrayUpgradeType
/// enum.
/// </summary>
public static class EdcArrayUpgradeTypeWrapper
{
    public static int LastValue = 10;
}

public enum EdcArrayUpgradeType
{
    AeCost, Armor, AttackRadius, BuffType1, BuffType2, Damage, EffectDuration, FireRate, Heal, MinRadius, ProjectileSpeed, SlowPercent
}
