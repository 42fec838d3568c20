/*
 * Makes a navita scan for powered pulsars in range and shoot projectiles at them. Initialize must
 * run first, because Update returns while mNavita is null. attackValueSetToUse selects stat set 1
 * or 2: damage, range, delay, cone angle, sound and animation trigger. After each shot a cooldown
 * runs for attackDelay. Then, once per mCheckPulsarInterval, the trigger looks for a pulsar core
 * or targetable array inside its cone. Attack either starts the fire animation and waits for the
 * notifier's event, or fires at once. The projectile comes from the "Projectiles" pool and aims at
 * mCurrentTarget.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class NavitaRangeTrigger : MonoBehaviour
{
    /// <summary>
    /// Set 1 reads the owner's damage1, range1 and attackDelay1, plus cone angle 1 and ability-1
    /// sound; set 2 reads the counterparts.
    /// </summary>
    [Range(1, 2)]
    public int attackValueSetToUse = 1;

    private float attackDamage
    {
        get
        {
            return attackValueSetToUse == 1 ? mNavita.damage1 : mNavita.damage2;
        }
    }

    private float attackRange
    {
        get {
            return attackValueSetToUse == 1 ? mNavita.range1 : mNavita.range2;
        }
    }

    private float attackDelay {
        get
        {
            return attackValueSetToUse == 1 ? mNavita.attackDelay1 : mNavita.attackDelay2;
        }
    }

    /// <summary>
    /// Cone width in degrees from the rank definition; rays and the angle test use the half angle.
    /// </summary>
    float mAttackConeAngle = 0f;
    float mHalfAttackConeAngle = 0f;

    /// <summary>
    /// Seconds between pulsar scans once the cooldown has elapsed.
    /// </summary>
    private float mCheckPulsarInterval = 1f;
    protected LineRenderer mRangeRenderer;
    private GameObject mProjectilePrefab;
    private Vector3[] points;

    private Vector3 mScratchForwardDir;
    private Vector3 mScratchPulsarForwardDir;
    private Pulsar mScratchPulsarRef;
    private Ray mScratchRay;

    public Transform shotPosition;
    public GameObject projectilePrefab;

    protected MatchActor mCurrentTarget;

    protected float mTimeSinceLastShot = 0f;
    private float mCheckPulsarTick = 0.0f;

    protected Navita mNavita;

    bool fireAnimating = false;

    /// <summary>
    /// LocateObjects must precede SetupObjects, which configures the LineRenderer it finds.
    /// </summary>
    public void Initialize(Navita owner)
    {
        mNavita = owner;
        LocateObjects();
        SetData();
        SetupObjects();
    }

    private void LocateObjects()
    {
        mRangeRenderer = gameObject.GetComponent<LineRenderer>();
        mProjectilePrefab = projectilePrefab;
    }

    private void SetupObjects()
    {
        mRangeRenderer.enabled = false;
        mRangeRenderer.SetWidth(0.2f, 0.2f);
    }


    private void SetData()
    {
        // Starting at attackDelay lets the first frame push the timer past the delay, so a new
        // navita is ready almost at once.
        mTimeSinceLastShot = attackDelay;
        if (attackValueSetToUse == 1)
        {
            mAttackConeAngle = mNavita.rankDef.attackConeAngle1;
            mHalfAttackConeAngle = mNavita.rankDef.attackConeAngle1 / 2;
        }
        else
        {
            mAttackConeAngle = mNavita.rankDef.attackConeAngle2;
            mHalfAttackConeAngle = mNavita.rankDef.attackConeAngle2 / 2;
        }
        
    }

    /// <summary>
    /// Re-reads the cone angles for the new rank and resets the shot timer to ready.
    /// </summary>
    public void RankChanged()
    {
        SetData();
    }

    public virtual void OnDespawn()
    {
    }

    public virtual void OnDestroy()
    {
    }

    void OnEnable()
    {
        fireAnimating = false;
    }

    void OnDisable()
    {
        if (mNavita != null)
        {
            mNavita.animationNotifier.OnFireEvent = null;
        }
        // Also cancels a pending delayed Scourger charge sound.
        this.StopDelayedActions();
    }

    void Update()
    {
        if (mNavita == null)
        {
            return;
        }

        if (mNavita.stunned)
        {
            return;
        }

        // Cooldown phase: with a delay of 2, no scans happen until the timer exceeds 2 s.
        if (mTimeSinceLastShot <= attackDelay)
        {
            mTimeSinceLastShot += Time.deltaTime;
        }
        else
        {
            mCheckPulsarTick += Time.deltaTime;

            mRangeRenderer.SetColors(MatchColors.ReadyToFire, MatchColors.ReadyToFire);

            if (mCheckPulsarTick > mCheckPulsarInterval)
            {
                CheckForPulsarsInRange();
                // Subtracting the interval keeps the leftover time instead of dropping it.
                mCheckPulsarTick -= mCheckPulsarInterval;
            }
        }

        if (Constants.SHOW_NAVITA_RANGE_INDICATORS)
        {
            DrawRange();

            if (!mRangeRenderer.enabled)
            {
                mRangeRenderer.enabled = true;
            }
        }
        else
        {
            if (mRangeRenderer.enabled)
            {
                mRangeRenderer.enabled = false;
            }
        }
    }

    public void CheckForPulsarsInRange()
    {
        // Candidates must be placed, alive and powered, and their capsule must overlap the attack
        // circle.
        var col = Physics.OverlapSphere(transform.position, attackRange, MatchMasks.pulsar);
        foreach (var c in col)
        {
            mScratchPulsarRef = c.GetComponent<Pulsar>();
            if (mScratchPulsarRef.placed && mScratchPulsarRef.IsAlive() && mScratchPulsarRef.isPowered)
            {
                if (CollisionHelpers.CircleCollision(transform.position, attackRange, mScratchPulsarRef.transform.position, mScratchPulsarRef.capsuleCollider.radius))
                {
                    // The core is tested before the pulsar's arrays, and the first hit found is
                    // attacked.
                    if (ConeCollidesWithCircle(mScratchPulsarRef.pulsarCoreCollider.transform.position, mScratchPulsarRef.pulsarCoreCollider.radius))
                    {
                        Attack(mScratchPulsarRef);
                        return;
                    }

                    var arrays = mScratchPulsarRef.GetArrays();
                    foreach (var edc in arrays)
                    {
                        if (edc.isTargetable() && ConeCollidesWithCircle(edc.transform.position, edc.GetCollider().radius))
                        {
                            Attack(edc);
                            return;
                        }
                    }
                }
            }
        }
    }

    // Virtual so that other Navita can override
    protected virtual void FireProjectile()
    {
        if (mNavita.IsAlive())
        {
            Vector3 spawnPos = shotPosition != null ? shotPosition.position : transform.position;

            if (mCurrentTarget != null)
            {
                InstantiateProjectile(mCurrentTarget, spawnPos);

                if (Constants.SHOW_NAVITA_RANGE_INDICATORS)
                    mRangeRenderer.SetColors(MatchColors.ShotCharging, MatchColors.ShotCharging);
            }
        }
    }

    private void PlayFireSound()
    {
        if (attackValueSetToUse == 1)
        {
            MasterAudio.PlaySound3DAtVector3(mNavita.navitaDef.soundNameAbility1, transform.position);
        }
        else
        {
            MasterAudio.PlaySound3DAtVector3(mNavita.navitaDef.soundNameAbility2, transform.position);
        }
        
    }

    protected virtual void Attack(MatchActor target)
    {
        // Setting the tick to the full interval makes the first ready frame after the cooldown
        // scan at once, since any deltaTime pushes it past the interval.
        mCheckPulsarTick = mCheckPulsarInterval;
        mTimeSinceLastShot = 0f;
        mCurrentTarget = target;

        // With no notifier, or with a fire animation already pending, the projectile fires
        // immediately.
        if (mNavita.animationNotifier != null && !fireAnimating)
        {
            if (mNavita.actorAnimator != null)
            {
                fireAnimating = true;
                if (attackValueSetToUse == 1)
                {
                    mNavita.animationNotifier.OnFireEvent += FireAnimationFinished;
                    mNavita.actorAnimator.SetTrigger(NavitaAnimationNames.Fire);
                }
                else
                {
                    mNavita.animationNotifier.OnFireEvent2 += FireAnimationFinished;
                    mNavita.actorAnimator.SetTrigger(NavitaAnimationNames.Fire2);
                    if (mNavita.defId == (int)Navitas.Scourger)
                    {
                        // The Scourger's ability-2 charge sound is delayed by 1.75 s.
                        this.CallActionDelayed(PlayScourgerSound, 1.75f);
                    }
                    
                }
            }
        }
        else
        {
            FireProjectile();
        }
    }

    private void PlayScourgerSound()
    {
        MasterAudio.PlaySound3DAtVector3("navita_3_ability_2_charge", transform.position);
    }

    /// <summary>
    /// Called by the notifier's fire event; clears the pending flag and shoots at the current
    /// target.
    /// </summary>
    private void FireAnimationFinished()
    {
        fireAnimating = false;
        FireProjectile();
    }

    /// <summary>
    /// With range 10 and circle radius 1, a circle 10.5 away passes the area check because 9.5 ≤
    /// 10. It then counts as inside the cone if either edge ray touches it or its centre lies
    /// within the half angle of forward. Vector3.Angle includes height differences.
    /// </summary>
    bool ConeCollidesWithCircle(Vector3 circlePos, float radius)
    {
        //area check
        if (Vector3.Distance(transform.position, circlePos) - radius > attackRange)
        {
            return false;
        }

        //for the triangle
        //left side
        mScratchRay = new Ray(transform.position, Quaternion.Euler(0, -mHalfAttackConeAngle, 0) * transform.forward);
        var leftPoint = mScratchRay.GetPoint(attackRange);

        //right side
        mScratchRay = new Ray(transform.position, Quaternion.Euler(0, mHalfAttackConeAngle, 0) * transform.forward);
        var rightPoint = mScratchRay.GetPoint(attackRange);

        if (CollisionHelpers.LineTouchesCircle(transform.position, leftPoint, circlePos, radius))
        {
            return true;
        }

        if (CollisionHelpers.LineTouchesCircle(transform.position, rightPoint, circlePos, radius))
        {
            return true;
        }

        //Check if circle is in cone or inaccessible
        mScratchForwardDir = transform.forward;

        mScratchPulsarForwardDir = circlePos - transform.position;

        if (Vector3.Angle(mScratchForwardDir, mScratchPulsarForwardDir) < mHalfAttackConeAngle)
        {
            return true;
        }

        return false;
    }

    protected void InstantiateProjectile(MatchActor target, Vector3 spawnPos)
    {
        // Projectiles spawn one unit above the shot position.
        spawnPos.y += 1;

        GameObject projectile = PoolManager.Pools["Projectiles"].Spawn(mProjectilePrefab, spawnPos, Quaternion.identity);
        Projectile proj = projectile.GetComponent<Projectile>();
        proj.targetMode = Projectile.TargetMode.edc;
        proj.damage = attackDamage;
        proj.target = target;
        PlayFireSound();
        proj.instantiator = gameObject;
        // The Scourger overrides the impact sound.
        if (mNavita.defId == (int)Navitas.Scourger)
        {
            proj.impactSoundEffectString = "navita_3_ability_2_impact";
        }
    }

    private void SetProjectileImpactSound(Projectile proj)
    {
        if (attackValueSetToUse == 1)
        {
            proj.impactSoundEffectString = mNavita.navitaDef.soundNameAbility1Impact;
        }
        else
        {
            proj.impactSoundEffectString = mNavita.navitaDef.soundNameAbility2Impact;
        }
    }

    /// <summary>
    /// Builds a fan outline: the origin, then mAttackConeAngle + 1 arc points at one-degree steps
    /// from the left edge, then the origin again. A 90° cone gives 91 arc points and 93 vertices.
    /// </summary>
    private void DrawRange()
    {
        Vector3 fromPos = transform.position;

        //There are angle+1 points because we strictly need +2
        // and we want one in the middle.
        var points = new System.Collections.Generic.List<Vector3>();

        points.Add(transform.position);
        Ray r = new Ray(fromPos, Quaternion.Euler(0, -mHalfAttackConeAngle, 0) * transform.forward);
        for (int i = 0; i < mAttackConeAngle + 1; i++)
        {
            points.Add(r.GetPoint(attackRange));
            r.direction = Quaternion.Euler(0, 1, 0) * r.direction;
        }

        points.Add(transform.position);


        mRangeRenderer.SetVertexCount(points.Count);

        for (int i = 0; i < points.Count; i++)
        {
            mRangeRenderer.SetPosition(i, points[i]);
        }
    }
}
