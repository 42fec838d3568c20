/*
 * Hits over 5 damage gain 5 more before base handling: 8 becomes 13.
 */
using UnityEngine;

public class ScramblerNavita : Navita
{
    public override bool TakeDamage(float damage)
    {
        if (damage > 5)
        {
            damage += 5;
        }

        return base.TakeDamage(damage);
    }
}
