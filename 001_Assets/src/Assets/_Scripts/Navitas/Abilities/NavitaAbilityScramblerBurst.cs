/*
 * Scrambler ability that charges while not stunned. When its trigger touches an EDC array, or a
 * pulsar core inside a pulsar, it fires a burst projectile at it and resets the charge.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class NavitaAbilityScramblerBurst : NavitaAbility
{
    public GameObject burstProjectile;

    private float mAbilityChargeTime;
    private MatchActor target;

    // Update is called once per frame
    void Update()
    {
        if (!mNavita.stunned)
        {
            // The charge grows past the cooldown with no cap. OnTriggerEnter resets it to 0, so
            // surplus is lost: a charge of 7 against a cooldown of 5 still resets to 0.
            mAbilityChargeTime += Time.deltaTime;
        }
    }
    
    void OnTriggerEnter(Collider other)
    {
        // Pulsar cores count only when their grandparent is on the pulsar layer.
        if (mAbilityChargeTime >= mNavita.ScramblerBurstCooldown && 
            (other.gameObject.layer == MatchLayers.edcArray || (other.gameObject.layer == MatchLayers.pulsarCore && other.transform.parent.parent.gameObject.layer == MatchLayers.pulsar)))
        {
            target = other.GetComponent<MatchActor>();
            Burst();
            mAbilityChargeTime = 0;
        }
    }

    void Burst()
    {
        mNavita.actorAnimator.SetTrigger(NavitaAnimationNames.Burst);
        GameObject projectileObject = PoolManager.Pools["Projectiles"].Spawn(burstProjectile, transform.position, Quaternion.identity);
        Projectile spawnedProjectile = projectileObject.GetComponent<Projectile>();
        MasterAudio.PlaySound3DAtVector3(mNavita.navitaDef.soundNameAbility2, transform.position);
        spawnedProjectile.targetMode = Projectile.TargetMode.edc;
        spawnedProjectile.damage = mNavita.ScramblerBurstDamage;
        spawnedProjectile.target = target;
        spawnedProjectile.instantiator = gameObject;
    }
}
