public enum EdcArrayStatType
{
    AttackDelay = ActorStatType.AttackDelay1, Damage = ActorStatType.Damage1, Range = ActorStatType.Range1
}
