public enum PulsarStatType
{
    CurHp = ActorStatType.CurHp, MaxHp = ActorStatType.MaxHp, Armor = ActorStatType.Armor
}
