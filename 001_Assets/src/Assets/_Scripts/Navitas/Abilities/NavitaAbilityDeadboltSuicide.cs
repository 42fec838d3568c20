using UnityEngine;
using DarkTonic.MasterAudio;

public class NavitaAbilityDeadboltSuicide : NavitaAbility
{
    public GameObject projectilePrefab;

    private SuicideParticle mSuicideParticle;
    private float mAbilityChargeTime;
    private bool mChargingSuicide;

    // Use this for initialization
    void Start()
    {
        mSuicideParticle = mNavita.GetComponentInChildren<SuicideParticle>();
        mChargingSuicide = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Once charging starts, time keeps counting even if stunned.
        if (mChargingSuicide)
        {
            mAbilityChargeTime += Time.deltaTime;
            if (mAbilityChargeTime >= mNavita.DeadboltSuicideChargeTime)
            {
                mAbilityChargeTime = 0;
                CompleteSuicide();
            }
        }
        else if (!mNavita.stunned && mNavita.PercentHealth() <= mNavita.DeadboltSuicideHealthPercent * 0.01)
        {
            mAbilityChargeTime = 0;
            StartSuicide();
        }
    }

    void StartSuicide()
    {
        mChargingSuicide = true;
        mNavita.routeAnimator.Pause();

        NavitaRangeTrigger[] rangeTriggers = mNavita.GetComponentsInChildren<NavitaRangeTrigger>();
        foreach (NavitaRangeTrigger rangeTrigger in rangeTriggers)
        {
            rangeTrigger.enabled = false;
        }

        if (mNavita.actorAnimator != null)
        {
            mNavita.actorAnimator.SetBool(NavitaAnimationNames.Suicide, true);
        }

        mSuicideParticle.Play();
        MasterAudio.PlaySound3DAtVector3(mNavita.navitaDef.soundNameAbility2, transform.position);
    }

    void OnEnable()
    {
        if (mSuicideParticle != null)
        {
            mSuicideParticle.Stop();
        }
    }

    void OnDisable()
    {
        if (mSuicideParticle != null)
        {
            mSuicideParticle.Stop();
        }
        // Disabling cancels a charge in progress. The charge time is not reset here, but it is
        // zeroed before the next StartSuicide.
        mChargingSuicide = false;
    }

    void CompleteSuicide()
    {
        mChargingSuicide = false;

        if (mNavita.actorAnimator != null)
        {
            mNavita.actorAnimator.SetBool(NavitaAnimationNames.Suicide, false);
        }

        mSuicideParticle.Stop();

        Collider[] overlapElements = Physics.OverlapSphere(transform.position, mNavita.DeadboltSuicideMaxDistance, MatchMasks.pulsar);
        Pulsar pulsar;
        // Falls back to the navita itself when no placed, living, powered pulsar is in range.
        MatchActor target = mNavita;
        if (overlapElements.Length > 0)
        {
            //The Pulsar's we are checking against are not in the same space as the Navitas, so when we cull for the distance we are actually checking "Global Space"
            //which means we needed to use the wider radius.  Instead of using the primary capsule which reflects the pulsar in 3dSpace, we switch to the radial collider
            //which covers the entire map.  We then use the network's defined pulsar collider radius to tell us how big that hit area is.
            foreach (Collider element in overlapElements)
            {
                // Assumes every collider on the pulsar mask carries a Pulsar component.
                pulsar = element.GetComponent<Pulsar>();

				//Target the first powered pulsar within range
                if (pulsar.placed && pulsar.IsAlive() && pulsar.isPowered && 
                    CollisionHelpers.CircleCollision(transform.position, mNavita.DeadboltSuicideMaxDistance, 
                    pulsar.transform.position, pulsar.capsuleCollider.radius))
                {
					target = pulsar;
					break;
                }
            }
        }

        FireDeadboltProjectile(target);

        // The projectile is spawned before the navita returns to the pool, and its instantiator is
        // this gameObject.
        mNavita.ReturnToPool();
    }

    void FireDeadboltProjectile(MatchActor target)
    {
        GameObject projectileObject = PoolManager.Pools["Projectiles"].Spawn(projectilePrefab, transform.position, Quaternion.identity);
        Projectile spawnedProjectile = projectileObject.GetComponent<Projectile>();
        spawnedProjectile.targetMode = Projectile.TargetMode.edc;
        spawnedProjectile.damage = mNavita.DeadboltSuicideDamage;
        spawnedProjectile.target = target;
        spawnedProjectile.instantiator = gameObject;
        spawnedProjectile.impactSoundEffectString = mNavita.navitaDef.soundNameAbility2Impact;
    }
}
