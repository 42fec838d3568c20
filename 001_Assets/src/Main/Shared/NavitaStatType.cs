public enum NavitaStatType
{
    CurHp = ActorStatType.CurHp, MaxHp = ActorStatType.MaxHp, Armor = ActorStatType.Armor, MoveSpeed = ActorStatType.MoveSpeed,
    Damage1 = ActorStatType.Damage1, Damage2 = ActorStatType.Damage2, AttackDelay1 = ActorStatType.AttackDelay1, AttackDelay2 = ActorStatType.AttackDelay2,
    Range1 = ActorStatType.Range1, Range2 = ActorStatType.Range2
}
