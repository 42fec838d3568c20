public interface IDamageable
{
    float curHp { get; }
    bool IsDead();
    bool TakeDamage(float damage);
}
