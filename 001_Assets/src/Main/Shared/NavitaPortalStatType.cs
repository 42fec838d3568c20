public enum NavitaPortalStatType
{
    CurHp = ActorStatType.CurHp, MaxHp = ActorStatType.MaxHp, Armor = ActorStatType.Armor
}
