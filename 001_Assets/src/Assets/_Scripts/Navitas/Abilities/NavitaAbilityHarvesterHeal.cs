/*
 * Harvester timed heal. Every HarvesterHealCooldown it restores HarvesterHealHpPerSecond to
 * itself, and the same amount to each living, damaged, non-Harvester navita within
 * HarvesterHealRadius.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class NavitaAbilityHarvesterHeal : NavitaTimedAbility
{
    protected override void SetData(DefNavita navitaDef)
    {
        base.SetData(navitaDef);
        mAbilityDelay = mNavita.HarvesterHealCooldown;
    }

    protected override void TriggerAbility()
    {
        mNavita.ModifyHp(mNavita.HarvesterHealHpPerSecond);
        mNavita.ShowHealAnimation();
        MasterAudio.PlaySound3DAtVector3("navita_6_ability_2", transform.position);
        Collider[] overlapElements = Physics.OverlapSphere(transform.position, mNavita.HarvesterHealRadius, MatchMasks.navita);

        foreach (Collider element in overlapElements)
        {
            if (PoolManager.NavitaPool.ContainsKey(element.name))
            {
                var toHeal = PoolManager.NavitaPool[element.name];
                // The type check also excludes this Harvester itself, so it is healed once, by the
                // call above, not twice.
                if (toHeal.IsAlive() && !toHeal.IsFullHp() && toHeal.defId != (int)Navitas.Harvester)
                {
                    toHeal.ModifyHp(mNavita.HarvesterHealHpPerSecond);
                    toHeal.ShowHealAnimation();
                }
            }
        }
    }
}
