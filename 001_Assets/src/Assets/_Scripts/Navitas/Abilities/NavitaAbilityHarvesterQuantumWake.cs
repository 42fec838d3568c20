/*
 * Harvester timed ability. Every HarvesterQuantumWakeCooldown, while the navita is alive and short
 * of its route end, it spawns a speed-boost object from the Projectiles pool facing the navita's
 * forward direction and records this navita as its spawner.
 */
using UnityEngine;

public class NavitaAbilityHarvesterQuantumWake : NavitaTimedAbility
{
    public GameObject speedBoostPrefab;

    protected override void SetData(DefNavita navitaDef)
    {
        base.SetData(navitaDef);
        mAbilityDelay = mNavita.HarvesterQuantumWakeCooldown;
    }

    protected override void TriggerAbility()
    {
        if (mNavita.IsAlive() && mNavita.routeAnimator.Delta < 1)
        {
            GameObject wake = PoolManager.Pools["Projectiles"].Spawn(speedBoostPrefab, transform.position, Quaternion.LookRotation(mNavita.transform.forward));
            HarvesterSpeedBoost wakeScript = wake.GetComponent<HarvesterSpeedBoost>();
            wakeScript.spawningHarvester = mNavita;
        }
    }
}
