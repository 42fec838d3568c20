/*
 * Runs an array placed on a grid. It first builds over time while its owning pulsar is powered.
 * Once built, it either fires pooled projectiles at enemies in range on a repeating CheckRange
 * timer or, when its definition marks it as a buff array, applies the definition's buffs to nearby
 * arrays and pulsars. Initialize must run first: it loads the definition by defId and seeds the
 * base stats that range1, attackDelay1 and damage1 read. Update drives the build until
 * BuildingFinished calls ReactivateArray, which starts buffing and the timer; despawn and
 * deactivation remove buffs from both the buffing and the buffed side.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class EdcArray : MatchActor
{
    /// <summary>
    /// Key for the definition lookup in Initialize; InstantiateProjectile also casts it to
    /// EdcArrayTypes to choose impact-sound handling.
    /// </summary>
    public int defId;
    /// <summary>
    /// Null until Initialize runs, and most properties below read it directly, so they need
    /// Initialize first.
    /// </summary>
    protected DefEdcArray mEdcArrayDef;
    public Projectile projectile;
    /// <summary>
    /// GetProjectile uses this in place of projectile while a Damage buff is active, if it is
    /// assigned.
    /// </summary>
    public Projectile buffedProjectile;
    public List<Projectile> projectileDetailsOfferings = new List<Projectile>();
    /// <summary>
    /// Candidate targets. Entries can become null or dead and are pruned in GetTargets;
    /// CheckForNavitaPortal replaces the portal entries.
    /// </summary>
    public List<MatchActor> inRange = new List<MatchActor>();
    /// <summary>
    /// True from Reset, OnDespawn or Cooldown until the build timer in Update completes. While it
    /// is true the array is not targetable, cannot start its fire timer and is skipped as a buff
    /// target.
    /// </summary>
    bool mIsBuilding;
    /// <summary>
    /// Seconds counted toward buildCooldown, added only on frames where the owner is powered.
    /// </summary>
    float mBuildDuration;
    /// <summary>
    /// Rebuilt from scratch on each GetTargets call.
    /// </summary>
    protected List<MatchActor> mTargets = new List<MatchActor>();
    public AudioClip shotSound;
    public GameObject shotFx;
    public AnimationClip idleAnim;
    public AnimationClip shotAnim;
    public float shotAngle;
    /// <summary>
    /// Time.time of the last attack attempt; ApplyBuff and RemoveBuff use it to keep the remaining
    /// cooldown when they restart the timer.
    /// </summary>
    public float lastShot;
    public List<GameObject> crosshairs = new List<GameObject>();
    public MatchActor currentTarget;
    public EdcArrayMaterials arrayMaterials;
    public SkinnedMeshRenderer arrayRenderer;
    public CapsuleCollider arrayCollider;
    public LookAtJoint primaryGun;
    public ShotPosition shotPosition;
    public MuzzleFlash[] muzzleFlashes;
    public RangeTrigger rangeTrigger;
    public EdcArrayRangeIndicator rangeIndicator;
    public SphereCollider arraySphereCollider;
    public Transform arrayRangeIndicator;
    /// <summary>
    /// Arrays this buff array has buffed; each one must get RemoveBuff with this definition before
    /// the list is cleared.
    /// </summary>
    public List<EdcArray> edcArraysToBuff = new List<EdcArray>();
    /// <summary>
    /// Pulsars already given this array's second buff; CheckShouldBuffPulsar returns early for
    /// them, so a pulsar is never buffed twice by one array.
    /// </summary>
    List<Pulsar> mPulsarsToBuff = new List<Pulsar>();
    public GameObject buildFx;
    /// <summary>
    /// Filled on first access through allMaterials.
    /// </summary>
    List<Material> mAllMaterials;
    public float baseMinRange = 0f;
    public Grid grid;
    public Pulsar pulsarOwner;
    /// <summary>
    /// Scratch list reused by GetTargets for the actors outside the focused-portal case.
    /// </summary>
    List<MatchActor> mInRangeDamageable = new List<MatchActor>();

    #region Properties
    /// <summary>
    /// A value of zero turns off the minimum-distance check in GetTargets.
    /// </summary>
    public virtual float minRange {
        get { return baseMinRange; }
        set { baseMinRange = value; }
    }

    protected List<Material> allMaterials
    {
        get
        {
            if (mAllMaterials == null)
            {
                mAllMaterials = this.GetMaterialsInChildren();
            }
            return mAllMaterials;
        }
    }
    #endregion
    /// <summary>
    /// Cast from the definition's attackPriority in GetTargets; any value outside 1 to 4 falls to
    /// default and keeps the order of inRange.
    /// </summary>
    public enum ShootOrder
    {
        FirstIn = 1,
        LastIn = 2,
        Strongest = 3,
        Weakest = 4
    }
    /// <summary>
    /// Set by ReactivateArray and cleared by DeactivateArray; ReactivateArray does nothing while it
    /// is true.
    /// </summary>
    public bool isActive = false;
    public CapsuleCollider GetCollider()
    {
        return arrayCollider;
    }
    public int edcArrayDefId { get { return mEdcArrayDef.defId; } }
    public int buffType { get { return mEdcArrayDef.buffType; } }
    public bool isBuffArray { get { return mEdcArrayDef.isBuffArray; } }
    public float buildCooldown { get { return mEdcArrayDef.buildCooldown; } }

    public bool isTargetable() { return !mIsBuilding; }
    /// <summary>
    /// Aims only at a current target while built and while the owner exists and is powered.
    /// </summary>
    protected bool CanLookAt()
    {
        return pulsarOwner != null &&
                primaryGun != null &&
                pulsarOwner.isPowered &&
                currentTarget != null &&
                !mIsBuilding;
    }
    public override void AddAllowableStatTypes()
    {
        base.AddAllowableStatTypes();
        AddAllowedStatType(EdcArrayStatType.AttackDelay);
        AddAllowedStatType(EdcArrayStatType.Damage);
        AddAllowedStatType(EdcArrayStatType.Range);
    }
    /// <summary>
    /// Leaves the component disabled, so Update does not run and StartInvoke and the buff scans,
    /// which test enabled, do nothing until it is enabled again.
    /// </summary>
    public override void LocateObjects()
    {
        base.LocateObjects();
        enabled = false;
    }
    /// <summary>
    /// Order matters: the definition must load before SetData seeds the stats, and CheckRangeChange
    /// reads the range stat those stats set.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        mEdcArrayDef = DefDataManager.Instance.GetEdcArrayDef(defId);
        SetData();
        rangeTrigger.Initialize(this);

        if (arrayRangeIndicator)
        {
            CheckRangeChange();
        }
        if (shotPosition != null && shotPosition.transform.localRotation != Quaternion.identity)
        {
            shotPosition.transform.localRotation = Quaternion.identity;
        }
        // StartInvoke schedules only when the component is enabled, the array is built, no
        // CheckRange timer exists and the match is running, so this call can do nothing.
        StartInvoke(0f);
        SetAllInRangeTargetableIndicators(true);

        Vector3 temp = rangeIndicator.gameObject.transform.localPosition;
        // Lifts the range indicator by the gap between the two vertical-offset match constants.
        temp.y = DefDataManager.Instance.matchConstants.NavitaVerticalOffset - DefDataManager.Instance.matchConstants.PulsarVerticalOffset;
        rangeIndicator.gameObject.transform.localPosition = temp;
    }
    public override void SetData()
    {
        base.SetData();
        SetBaseStat(EdcArrayStatType.AttackDelay, mEdcArrayDef.attackDelay);
        SetBaseStat(EdcArrayStatType.Damage, mEdcArrayDef.damage);
        SetBaseStat(EdcArrayStatType.Range, mEdcArrayDef.attackRadius);
    }
    /// <summary>
    /// Puts the array back into its building state with the build timer at zero.
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        mIsBuilding = true;
        mBuildDuration = 0;
    }

    public override void ReturnToPool()
    {
        base.ReturnToPool();
        PoolManager.RemoveEdcArrayFromPool(this);
    }

    /// <summary>
    /// Undoes everything that activation set up: indicators, build effect, target list, buffs, grid
    /// slot and every pending invoke.
    /// </summary>
    public override void OnDespawn()
    {
        base.OnDespawn();

        SetRangeIndicatorVisibility(false);

        if (primaryGun != null)
        {
            primaryGun.transform.rotation = Quaternion.identity;
        }
        mIsBuilding = true;
        if (buildFx != null)
        {
            PoolManager.Pools["Particles"].Despawn(buildFx);
            buildFx = null;
        }
        SetAllInRangeTargetableIndicators(false);
        if (inRange.Count > 0)
        {
            inRange.Clear();
        }
        // A buff array withdraws its own buffs; any other array takes itself out of each buff
        // array's list, so a later RemoveBuff from that list does not reach this pooled instance.
        if (isBuffArray)
        {
            DisableAllBuffs();
        }
        else
        {            
            foreach (EdcArray buffArray in PoolManager.EdcArrayPool)
            {
                if (buffArray.isBuffArray)
                {
                    if (buffArray.edcArraysToBuff.Contains(this))
                    {
                        buffArray.edcArraysToBuff.Remove(this);
                    }
                }
            }
        }
        grid.array = null;
        // Without a method name this cancels every Invoke on this behaviour, not only CheckRange.
        CancelInvoke();
    }

    /// <summary>
    /// While no owner is known it copies one from the grid each frame; once it has one it aims the
    /// gun and advances the build on frames where the owner is powered.
    /// </summary>
    protected virtual void Update()
    {
        if (pulsarOwner != null)
        {
            LookAtTargets();
            //handles the individual edc build
            if (pulsarOwner.isPowered == true && mIsBuilding == true)
            {
                mBuildDuration += Time.deltaTime;
                if (arrayMaterials != null)
                {
                    // The cut plane moves from the renderer's lowest point up to 1.1 times its
                    // highest as the build progresses; with buildCooldown 4 and 2 seconds elapsed
                    // it sits halfway between min.y and 1.1 × max.y. Lerp clamps the fraction at
                    // 1.
                    var lerpVal = Mathf.Lerp(arrayRenderer.bounds.min.y, arrayRenderer.bounds.max.y * 1.1f, mBuildDuration / mEdcArrayDef.buildCooldown);
                    arrayRenderer.material.SetFloat("_Cut_Plane", lerpVal);
                }
                if (mBuildDuration >= mEdcArrayDef.buildCooldown)
                {
                    BuildingFinished();
                }
            }
        }
        else if (grid != null)
        {
            pulsarOwner = grid.pulsarOwner;
        }
        else if (Match.MatchRunning())
        {
            Debug.LogError("{0}: grid is null.", this.name);
        }
    }

    /// <summary>
    /// Resizes only when the collider radius differs from the current range stat, and returns
    /// whether it did, so callers can tell that buffs were already recalculated.
    /// </summary>
    bool CheckRangeChange()
    {
        float oldRange = arraySphereCollider.radius;
        float newRange = range1;
        if (newRange != oldRange)
        {
            UpdateRange(newRange);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scales x and z so the indicator mesh spans the range diameter: range × 2 × (localScale ×
    /// 1.081) / current world size. With localScale.x 1, bounds width 10 and range 20 this gives 40
    /// × 1.081 / 10 = 4.324. Buffs are recalculated because buff reach depends on range.
    /// </summary>
    protected virtual void UpdateRange(float newRadius)
    {
        arraySphereCollider.radius = newRadius;
        Vector3 meshSize = arrayRangeIndicator.GetComponent<Renderer>().bounds.size;
        Vector3 scale = arrayRangeIndicator.transform.localScale * 1.081f; //== 10.25f (1280 / 125) [ 125 == base.scale * collider.diameter ( base.scale = 2.5 and collider.diameter = 50)]
        scale.z = range1 * 2 * scale.z / meshSize.z; //range * 2 == collider.diameter (increased in editor to 175)
        scale.x = range1 * 2 * scale.x / meshSize.x;
        arrayRangeIndicator.transform.localScale = scale;
        RecalculateAllBuffs(); //update the collider size and update range of buffs
    }

    /// <summary>
    /// Completes the build and hands over to ReactivateArray, which requires mIsBuilding to be
    /// false.
    /// </summary>
    void BuildingFinished()
    {
        mBuildDuration = 0;
        mIsBuilding = false;
        if (buildFx != null)
        {
            PoolManager.Pools["Particles"].Despawn(buildFx);
            buildFx = null;
        }
        ReactivateArray();
    }

    /// <summary>
    /// MaxHp and Armor buffs go to pulsars; AttackDelay, Damage and RangeRadius go to arrays.
    /// Definition 6 also scans pulsars, and any other buff type applies nothing.
    /// </summary>
    void CheckAndApplyAllBuffs()
    {
        //must be built, attached to a pulsareyes
        if (isBuffArray)
        {
            switch ((BuffType)mEdcArrayDef.buffType)
            {
                case BuffType.MaxHp:
                case BuffType.Armor:
                    ScanForPulsarsToBuff();
                    break;
                case BuffType.AttackDelay:
                case BuffType.Damage:
                case BuffType.RangeRadius:
                    ScanForArraysToBuff();
                    break;

            }
            if (mEdcArrayDef.defId == 6) //the big core has 2 stats to act on
            {
                ScanForPulsarsToBuff();
            }
        }
    }

    /// <summary>
    /// Removes every applied buff before rescanning, so a change of range or position does not
    /// stack the same buff twice on one target.
    /// </summary>
    public void RecalculateAllBuffs()
    {
        if (isBuffArray)
        {
            DisableAllBuffs();
            CheckAndApplyAllBuffs();
        }
    }
    /// <summary>
    /// The pool includes this array itself, which CheckShouldBuffEdcArray skips because it is a
    /// buff array with the same definition id.
    /// </summary>
    public void ScanForArraysToBuff()
    {
        if (enabled) //buff arrays disable themselves if deactivating
        {
            List<EdcArray> arrays = PoolManager.EdcArrayPool;
            for (int i = 0; i < arrays.Count; ++i)
            {
                CheckShouldBuffEdcArray(arrays[i]);
            }
        }
    }

    public void ScanForPulsarsToBuff()
    {
        if (enabled) //buff arrays disable themselves if deactivating
        {
            // The point-zero pulsar is checked apart from the pool; if it also appears in the
            // pool, mPulsarsToBuff keeps it from being buffed twice.
            CheckShouldBuffPulsar(Singleton<MatchManager>.Instance.PointZeroPulsar);
            List<Pulsar> pulsars = PoolManager.PulsarPool;
            for (int i = 0; i < pulsars.Count; ++i)
            {
                CheckShouldBuffPulsar(pulsars[i]);
            }
        }
    }

    /// <summary>
    /// Skips arrays still building and buff arrays sharing this definition. Distance is measured
    /// centre to centre against this array's range, and the list gets each array at most once while
    /// ApplyBuff runs on every call that passes.
    /// </summary>
    public void CheckShouldBuffEdcArray(EdcArray selected)
    {
        if (selected.mIsBuilding) return;
        if (!selected.isBuffArray || selected.edcArrayDefId != edcArrayDefId)
        {
            float rng = range1;
            float distance = Vector3.Distance(transform.position, selected.transform.position);
            if (distance <= rng)
            {
                if (!edcArraysToBuff.Contains(selected))
                {
                    edcArraysToBuff.Add(selected);
                }
                selected.ApplyBuff(mEdcArrayDef);
            }
        }
    }
    /// <summary>
    /// Only the second buff of the definition reaches pulsars. Reach is the range plus the core
    /// collider radius plus one unit: range 20 and core radius 3 buff pulsars up to 24 units away.
    /// </summary>
    public void CheckShouldBuffPulsar(Pulsar pulsar)
    {
        if (mPulsarsToBuff.Contains(pulsar)) return;
        float rng = range1;
        float distance = Vector3.Distance(transform.position, pulsar.pulsarCoreCollider.transform.position);
        if (distance <= rng + pulsar.pulsarCoreCollider.radius + 1.0f) //arrayCollider.radius * 1.2f may be too restrictive may want to keep running checks
        {
            mPulsarsToBuff.Add(pulsar);
            pulsar.ApplyBuff(mEdcArrayDef.buffType2, mEdcArrayDef.buffValue2);
        }
    }
    //arrays that need to be affected need to send the type and value for the effect to call effect.ApplyBuff
    public void ApplyBuff(DefEdcArray buffingArrayDef)
    {
        if(buffingArrayDef.hasBuff1) ApplyBuff(buffingArrayDef.buffType, buffingArrayDef.buffValue);
        if(buffingArrayDef.hasBuff2) ApplyBuff(buffingArrayDef.buffType2, buffingArrayDef.buffValue2);
        //setting the collider is not the same function as setting range, removing range beyond the collider will stop projectiles
        CheckRangeChange();
        // StartInvoke refuses to schedule while a CheckRange invoke exists, so the old one must be
        // cancelled first.
        CancelInvoke("CheckRange");
        //this keeps the cooldown time when getting buffed
        float delay = attackDelay1;
        float remainingTime = lastShot + delay - Time.time;
        if (remainingTime < 0)
        {   //bug in longbow attack fixes it to restart
            remainingTime = 0;
        }
        if(remainingTime > delay)
        {
            StartInvoke(delay);
        }
        else
        {
            StartInvoke(remainingTime);
        }

        //this feels horribly hacky and bad
        Match matchInst = Singleton<Match>.Instance;
        // Refreshes the details panel so it shows the new stats.
        matchInst.TriggerUpdateEdcArrayDetailsPanel();
    }

    /// <summary>
    /// Mirror of ApplyBuff: it reverses the same buffs, then resizes the range and reschedules the
    /// timer in the same way.
    /// </summary>
    void RemoveBuff(DefEdcArray buffingArrayDef)
    {
        if (buffingArrayDef.hasBuff1) RemoveBuff(buffingArrayDef.buffType, buffingArrayDef.buffValue);
        if (buffingArrayDef.hasBuff2) RemoveBuff(buffingArrayDef.buffType2, buffingArrayDef.buffValue2);
        CheckRangeChange();
        CancelInvoke("CheckRange");
        float delay = attackDelay1;
        float remainingTime = lastShot + delay - Time.time;
        if (remainingTime < 0)
        {
            remainingTime = 0;
        }
        if (remainingTime > delay)
        {
            StartInvoke(delay);
        }
        else
        {
            StartInvoke(remainingTime);
        }

        Match matchInst = Singleton<Match>.Instance;
        matchInst.TriggerUpdateEdcArrayDetailsPanel();
    }

    /// <summary>
    /// Reverses each recorded buff with this definition and empties both lists; pulsars lose only
    /// the second buff, matching what CheckShouldBuffPulsar gave them.
    /// </summary>
    public void DisableAllBuffs()
    {
        foreach (EdcArray array in edcArraysToBuff)
        {
            array.RemoveBuff(mEdcArrayDef);
        }
        edcArraysToBuff.Clear();

        foreach (Pulsar pulsar in mPulsarsToBuff)
        {
            pulsar.RemoveBuff(mEdcArrayDef.buffType2, mEdcArrayDef.buffValue2);
        }
        mPulsarsToBuff.Clear();
    }

    protected virtual void LookAtTargets()
    {
        if (CanLookAt())
        {
            primaryGun.transform.LookAt(currentTarget.transform);
        }

    }

    public virtual List<Collider> TargetSphereCast()
    {
        // Fresh overlap on the enemies layer at the current range, used for the crosshairs and not
        // for firing.
        var x = Physics.OverlapSphere(transform.position, range1, MatchMasks.enemies);
        var cols = new List<Collider>(x);
        return cols;
    }

    /// <summary>
    /// Focused, visible portals beyond minRange go straight into mTargets; they count toward
    /// maxTargets but are not limited by it. Other actors beyond minRange that can be targeted are
    /// ordered by attackPriority and then fill the remaining slots. currentTarget changes only when
    /// at least one target is found.
    /// </summary>
    public virtual void GetTargets()
    {
        mTargets.Clear();

        // Clean the invalid target from the list
        inRange.RemoveAll(x => x == null || x.IsDead());

        int maxTargets = mEdcArrayDef.maxTargets;

        // With nothing in range mTargets stays empty and currentTarget keeps its previous value.
        if (inRange.Count == 0) return;

        mInRangeDamageable.Clear();
        MatchActor target = null;
        for (int i = 0; i < inRange.Count; i++)
        {
            target = inRange[i];
            if (target)
            {
                var portal = target as NavitaPortal;
                if (portal != null && portal.focused && portal.IsVisible())
                {
                    // Minimum range check for the Navita portal
                    if (minRange == 0.0f || Vector3.Distance(target.transform.position, transform.position) >= minRange)
                    {
                        mTargets.Add(target);
                    }
                }
                else if (minRange == 0.0f || Vector3.Distance(target.transform.position, transform.position) >= minRange) {
                    mInRangeDamageable.Add(target);
                }
            }
        }
        // remove out of range
        mInRangeDamageable.RemoveAll(x => x == null || !x.CanBeTargeted());

        switch ((ShootOrder)mEdcArrayDef.attackPriority)
        {
            case ShootOrder.FirstIn:
                break;
            case ShootOrder.LastIn:
                mInRangeDamageable.Reverse();
                break;
            case ShootOrder.Strongest:
                mInRangeDamageable.Sort(SortByHighestHp);
                break;
            case ShootOrder.Weakest:
                mInRangeDamageable.Sort(SortByLowestHp);
                break;
            default:
                break;
        }
        // add specified count
        for (int i = 0; i < mInRangeDamageable.Count; i++)
        {
            if (mTargets.Count < maxTargets)
            {
                // A portal in the ordered list is replaced by the entry after it, which is then
                // skipped: with [A, Portal, B] and three slots the targets are A and B. A portal
                // in last place is added as it is.
                if (mInRangeDamageable.Count > i + 1 && mInRangeDamageable[i] is NavitaPortal)
                {
                    mTargets.Add(mInRangeDamageable[i + 1]);
                    i++; // the next one is taken
                }
                else
                {

                    mTargets.Add(mInRangeDamageable[i]);
                }
            }
        }
        if (mTargets.Count > 0)
        {
            currentTarget = mTargets[0];
        }
    }

    /// <summary>
    /// Descending by curHp, so the healthiest target comes first; ties keep no guaranteed order
    /// because List.Sort is unstable.
    /// </summary>
    int SortByHighestHp(IDamageable x, IDamageable y)
    {
        if (x.curHp > y.curHp) return -1;
        if (x.curHp == y.curHp) return 0;
        else return 1;
    }

    /// <summary>
    /// Ascending by curHp, so the weakest target comes first.
    /// </summary>
    int SortByLowestHp(IDamageable x, IDamageable y)
    {
        if (x.curHp > y.curHp) return 1;
        if (x.curHp == y.curHp) return 0;
        else return -1;
    }
    /// <summary>
    /// Acts only when the projectile targets navita. Each actor is looked up by name in the navita
    /// pool, and if it is absent there it is treated as a portal when it is one.
    /// </summary>
    public void SetAllInRangeTargetableIndicators(bool visible)
    {
        // set the targetable indicator for all of the Navita within the EDC's range
        if (projectile != null && projectile.targetMode == Projectile.TargetMode.navita)
        {
            MatchActor actor = null;
            for (int i = 0; i < inRange.Count; i++)
            {
                actor = inRange[i];

                Navita navita;
                if (PoolManager.NavitaPool.TryGetValue(actor.name, out navita))
                {
                    navita.SetTargetableIndicator(visible);
                }
                else
                {
                    if (actor is NavitaPortal)
                    {
                        (actor as NavitaPortal).SetTargetableIndicator(visible);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Drops null and portal-tagged entries, then adds every portal collider found at the current
    /// range; GetComponent gives null for a collider without a MatchActor.
    /// </summary>
    public void CheckForNavitaPortal()
    {
        Collider[] cols = Physics.OverlapSphere(transform.position, range1, MatchMasks.portal);
        inRange.RemoveAll(x => x == null || x.gameObject.CompareTag("NavitaPortal"));
        for (int i = 0; i < cols.Length; ++i)
        {
            inRange.Add(cols[i].GetComponent<MatchActor>());
        }
    }
    /// <summary>
    /// The first call waits delay + 0.1 s, and later calls repeat at the attackDelay1 read now, so
    /// a changed delay needs a cancel and a restart to take effect.
    /// </summary>
    public void StartInvoke(float delay)
    {
        if(enabled == true && mIsBuilding == false && !IsInvoking("CheckRange") && Singleton<Match>.Instance.matchRunning)
        {
            InvokeRepeating("CheckRange", delay + 0.1f, attackDelay1);
        }
    }
    /// <summary>
    /// Once nothing is in range the timer stops for good and the gun idles until StartInvoke is
    /// called again.
    /// </summary>
    protected virtual void CheckRange()
    {
        if (inRange.Count == 0)
        {
            CancelInvoke("CheckRange");
            currentTarget = null;
            if (idleAnim)
            {
                GetComponent<Animation>().Play(idleAnim.name);
            }

            return;
        }

        AutoAttack();
    }

    /// <summary>
    /// The owner is re-read from the grid on each tick. Buff arrays and arrays with a near-zero
    /// delay never fire. lastShot is stamped before targeting, so an attempt that finds no targets
    /// still counts as a shot.
    /// </summary>
    protected void AutoAttack()
    {
        if (!Singleton<Match>.Instance.matchRunning)
        {
            return;
        }

        //Sanity check for cases where re-arranging Navi/EDCs can cause timer issues...
        if (grid != null)
        {
            pulsarOwner = grid.pulsarOwner;
        }

        if (pulsarOwner != null && pulsarOwner.isPowered && !isBuffArray && attackDelay1 > 0.0001f)
        {
            lastShot = Time.time;
            GetTargets();

            if (mTargets.Count == 0)
            {
                // With no targets the timer restarts with a 0.5 s first delay instead of waiting a
                // full attack delay.
                CancelInvoke("CheckRange");
                InvokeRepeating("CheckRange", .5f, attackDelay1);
                return;
            }

            bool shotSuccessful = false;

            for (int i = 0; i < mTargets.Count; i++)
            {
                MatchActor target = mTargets[i];

                if(target != null && target.IsAlive())
                {
                    shotSuccessful = true;

                    InstantiateProjectile(mTargets[i], i);
                }
            }

            // The shot effect and sound play once per volley, not once per projectile.
            if(shotSuccessful)
            {
                ShotEffect();
                MasterAudio.PlaySound3DAtVector3(mEdcArrayDef.soundNameShot1, shotPosition.transform.position);
            }
        }
    }

    /// <summary>
    /// Fires the animator trigger, muzzle flashes, legacy animation and a pooled particle parented
    /// to the shot position, each only where it is present.
    /// </summary>
    private void ShotEffect()
    {
        //Play the shot effect.
        if(actorAnimator != null && actorAnimator.runtimeAnimatorController != null)
        {
            actorAnimator.SetTrigger("Fire");
        }
        MuzzleFlash();
        if (shotAnim)
        {
            GetComponent<Animation>().Play(shotAnim.name);
        }
        if (shotFx)
        {
            Quaternion rotation = Quaternion.identity;
            if (primaryGun)
            {
                rotation = primaryGun.transform.rotation;
            }

            var shotFXInstance = PoolManager.Pools["Particles"].Spawn(shotFx, shotPosition.transform.position, rotation);
            shotFXInstance.transform.parent = shotPosition.transform;
        }
    }

    protected virtual void MuzzleFlash()
    {
        //this might be how we activate the longbow muzzle flash
        foreach (MuzzleFlash curFlash in muzzleFlashes)
        {
            curFlash.Play();
        }
    }

    /// <summary>
    /// The buffed projectile is chosen only if it exists, otherwise the plain one is used.
    /// </summary>
    public Projectile GetProjectile()
    {
        if(IsBuffed(BuffType.Damage) && buffedProjectile != null)
        {
            return buffedProjectile;
        }

        return projectile;
    }

    /// <summary>
    /// Sets up each spawned pooled projectile from the definition and current stats, so every value
    /// must be written again since pooled objects keep old values.
    /// </summary>
    protected virtual void InstantiateProjectile(MatchActor target, int i)
    {
        GameObject obj = PoolManager.Pools["Projectiles"].Spawn(GetProjectile().gameObject, shotPosition.transform.position, shotPosition.transform.rotation);
        Projectile proj = obj.GetComponent<Projectile>();
        proj.targetMode = (Projectile.TargetMode)mEdcArrayDef.targetMode;
        proj.damage = damage1;
        proj.speedBuff = mEdcArrayDef.UpgradeAmount(EdcArrayUpgradeType.ProjectileSpeed);
        proj.firingEdcArrayDef = mEdcArrayDef;
        proj.instantiator = gameObject;
        proj.SetTarget(target);

        switch ((DefEdcArray.EdcArrayTypes)defId)
        {
            case DefEdcArray.EdcArrayTypes.Bushmaster:
            case DefEdcArray.EdcArrayTypes.Merlin:
            {
                SetProjectileImpactSound(proj);
                break;
            }
        }
    }

    protected void SetProjectileImpactSound(Projectile proj)
    {
        proj.impactSoundEffectString = mEdcArrayDef.soundNameShot1Impact;
    }

    /// <summary>
    /// Showing adds crosshairs over visible portals found by TargetSphereCast; hiding destroys them
    /// all and empties the list.
    /// </summary>
    public virtual void SetRangeIndicatorVisibility(bool visible)
    {
        rangeIndicator.gameObject.SetActive(visible);

        if (visible)
        {
            var cols = TargetSphereCast();
            foreach (var col in cols)
            {
                CheckCrosshairTarget(col);
            }
        }
        else
        {
            foreach (var crosshair in crosshairs)
            {
                Destroy(crosshair);
            }

            crosshairs.Clear();
        }
    }

    /// <summary>
    /// Crosshairs are added only for visible portals while the match is running.
    /// </summary>
    protected virtual void CheckCrosshairTarget(Collider col)
    {
        var portal = col.GetComponent<NavitaPortal>();
        if (portal != null && Singleton<Match>.Instance.matchRunning && portal.IsVisible())
        {
            var crosshair = TransformExtensions.InstantiateAsChild(portal.transform, Singleton<MatchEffects>.Instance.targetableCrosshair).gameObject;
            crosshair.GetComponentInChildren<MatchFollowSprite>().target = portal.transform;

            crosshairs.Add(crosshair);
        }
    }

    /// <summary>
    /// Editor view: red lines to each actor in range, and green rays for the gun's forward
    /// direction and both edges of a cone shotAngle wide.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        if (!enabled)
        {
            return;
        }

        if (inRange.Count > 0)
        {
            foreach (MatchActor target in inRange)
            {
                Gizmos.DrawLine(shotPosition.transform.position, target.gameObject.transform.position);
            }
        }

        if (!primaryGun)
        {
            return;
        }

        Gizmos.color = Color.green;
        float rangeDist = range1;
        float coneRange = shotAngle / 2f;
        // Forward
        Vector3 forward= primaryGun.transform.TransformDirection(Vector3.forward) * rangeDist;
        Gizmos.DrawRay(primaryGun.transform.position, forward);
        // Left
        Quaternion left = Quaternion.AngleAxis(coneRange, Vector3.up);
        Vector3 leftVector = primaryGun.transform.TransformDirection(left * Vector3.forward) * rangeDist;
        Gizmos.DrawRay(primaryGun.transform.position, leftVector);
        // Right
        Quaternion right = Quaternion.AngleAxis(coneRange, Vector3.down);
        Vector3 rightVector = primaryGun.transform.TransformDirection(right * Vector3.forward) * rangeDist;
        Gizmos.DrawRay(primaryGun.transform.position, rightVector);
    }

    public bool isOffensive {
        get { return mEdcArrayDef.isOffensive; }
    }
    /// <summary>
    /// Runs once per completed build because isActive guards it. Clearing pulsarOwner makes Update
    /// re-read the owner from the grid. When the range changed, UpdateRange has already
    /// recalculated the buffs, so the explicit apply is skipped. Every built buff array then gets
    /// the chance to buff this one.
    /// </summary>
    public virtual void ReactivateArray()
    {
        if (mIsBuilding == false && isActive == false) //double building?
        {
            pulsarOwner = null; //This may fix a bug where a Pulsar will be moved away and another PulsarEyes could use this property since buffscanning may not happen.

            isActive = true;
            if(!CheckRangeChange()) //if there alread is a change nothing needs to be done here
            {
                CheckAndApplyAllBuffs();            
            }
            //we want all the offensive arrays to check if they can buff it
            foreach (EdcArray array in PoolManager.EdcArrayPool)
            {
                if(!array.mIsBuilding && array.isBuffArray) array.CheckShouldBuffEdcArray(this);
            }
            if (arrayMaterials != null)
            {
                arrayRenderer.material = arrayMaterials.defaultMaterial;
            }
            AmbientParticle[] ambientParticles = gameObject.GetComponentsInChildren<AmbientParticle>();
            for (int i = 0; i < ambientParticles.Length; i++)
            {
                ambientParticles[i].particle.Play();
            }
            StartInvoke(0);
            MasterAudio.PlaySound3DAtVector3("edc_array_build_complete", transform.position);
            CheckForNavitaPortal();
        }
    }

    /// <summary>
    /// Stops firing and buffing but leaves mIsBuilding as it is; Cooldown sets the build state on
    /// top of this.
    /// </summary>
    public virtual void DeactivateArray()
    {
        pulsarOwner = null;
        isActive = false;
        if (isBuffArray)
        {
            DisableAllBuffs();
        }
        AmbientParticle[] ambientParticles = gameObject.GetComponentsInChildren<AmbientParticle>();
        for (int i = 0; i < ambientParticles.Length; i++)
        {
            ambientParticles[i].particle.Stop();
        }
        CancelInvoke("CheckRange");
    }

    public void SetPreviewVisual()
    {
        if (arrayMaterials != null)
        {
            arrayRenderer.material = arrayMaterials.buildMaterial;
            arrayRenderer.material.SetFloat("_Cut_Plane", 0);
        }
    }
    /// <summary>
    /// Sends a built array back through the build cycle: Update rebuilds it once the owner read
    /// from the grid is powered again.
    /// </summary>
    public void Cooldown()
    {
        DeactivateArray();
        SetPreviewVisual();
        mIsBuilding = true;
    }

    public bool IsBuilding()
    {
        return mIsBuilding;
    }

    public float GetTotalInvestment()
    {
        return mEdcArrayDef.cost;
    }

    /// <summary>
    /// Refund is the cost times refundPercent / 100, and Math.Round rounds halves to even: cost 150
    /// at 75 percent gives 112.5, which becomes 112.
    /// </summary>
    public int GetSalePrice() {
        float totalInvestment = GetTotalInvestment();
        float refund = totalInvestment * (mEdcArrayDef.refundPercent / 100f);
        return (int) Math.Round(refund);
    }

    /// <summary>
    /// An array counts as alive only while its owning pulsar exists and is alive.
    /// </summary>
    public override bool IsAlive()
    {
        if (pulsarOwner == null)
        {
            return false;
        }
        return pulsarOwner.IsAlive();
    }
}

public class EdcArrayMaterials : MonoBehaviour
{
    public Material buildMaterial;
    public Material defaultMaterial;
}

public class EdcArrayRangeIndicator : MonoBehaviour {
}
