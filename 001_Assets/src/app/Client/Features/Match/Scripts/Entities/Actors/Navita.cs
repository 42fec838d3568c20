/*
 * Drives one enemy actor of the match from spawn to despawn. A route animator pulls its speed from
 * CurrentSpeed and pushes route positions to Reposition; when the route ends, StopMovement
 * switches most kinds to orbiting the pulsar point, which Update advances each frame. Rank data
 * from DefDataManager feeds the stats, range triggers, abilities and passive buffs, and setting
 * currentRank reloads them in that order. Reset readies a pooled instance for reuse. TakeDamage
 * handles rewards and death, and HandleDeath, CleanUp and ReturnToPool tear it down. SetVisible
 * decides what is drawn and, through mInPulsarRadius, whether towers may target it.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;
using System.Linq;

public partial class Navita : MatchActor
{
    /// <summary>
    /// When true, Reposition eases toward the route point each frame; when false it snaps there.
    /// </summary>
    public bool lerpPositions = true;
    public int defId;

    /// <summary>
    /// Time of the last hit counted by OnHit; TakeDamage counts a new hit only once two seconds
    /// have passed.
    /// </summary>
    private float mLastHitTime;

    /// <summary>
    /// Set together with mVisible in SetVisible. It drives CanBeTargeted, health bar display and
    /// the targetable indicator.
    /// </summary>
    bool mInPulsarRadius;
    bool mVisible;
    /// <summary>
    /// Set by SetTargetableIndicator; the indicator is drawn only while this and mInPulsarRadius
    /// are both true.
    /// </summary>
    bool mShowInRangeIndicator;
    /// <summary>
    /// Used as the index or key into the rank definitions in Initialize and RankChanged.
    /// </summary>
    int mCurrentRank = 1;
    /// <summary>
    /// Only one harvester boost is applied at a time; its value is kept so the same amount is
    /// removed later.
    /// </summary>
    bool mHarvesterSpeedBoostActive = false;
    float mHarvesterSpeedBoostValue;
    /// <summary>
    /// Incremented by every Stun; a pending stun end fires only if no newer stun has bumped it
    /// since.
    /// </summary>
    int mStunCount;

    public float healthOverride;
    public int armorOverride;
    public NavitaRangeTrigger[] rangeTriggers;
    public AnimationNotifier animationNotifier;
    public NavitaAbility[] abilities;
    public SkinnedMeshRenderer navitaMeshRenderer;
    public Renderer targetableIndicatorRenderer;
    public Renderer passiveEffectRangeRenderer;
    public NavitaPassiveEffect passiveEffect;
    public AnimateOnRoute routeAnimator;
    public GameObject[] navitaVisibiltyToggles;

    /// <summary>
    /// Seconds of damage over time left, and the damage per second applied while it lasts.
    /// </summary>
    public float mDamageOverTimeRemainingDuration;
    public float mDamageOverTimeDPS;
    /// <summary>
    /// Time gathered toward the next damage-over-time tick; each 0.25 s gathered pays one tick.
    /// </summary>
    private float mDamageOverTimeTick;
    /// <summary>
    /// Fractional damage carried into the next hit, so recorded damage stats add up across hits.
    /// </summary>
    private float mDamageRemainder;
    /// <summary>
    /// Position along the orbit curve, advanced only while following it.
    /// </summary>
    private float mTheta;
    /// <summary>
    /// The two orbit phases: first flying to the curve, then moving along it.
    /// </summary>
    private bool mMovingIntoTorusPosition;
    private bool mFollowingTorus;
    /// <summary>
    /// While dying, Update fades the mesh out over one second.
    /// </summary>
    private bool mDying;
    private float mDyingDuration;
    /// <summary>
    /// Makes CleanUp run once per life; Reset clears it.
    /// </summary>
    private bool mCleanedUp;
    private bool mProliferatorSpawning;

    private float currentSpeed = 1;
    private Vector3 targetPosition;

    /// <summary>
    /// Setting the rank runs RankChanged, which reloads stats, triggers, abilities and buffs.
    /// Initialize reads the rank data directly without going through this setter.
    /// </summary>
    public int currentRank
    {
        get
        {
            return mCurrentRank;
        }
        set
        {            
            mCurrentRank = value;
            RankChanged();
        }
    }

    public bool stunned;
    
    /// <summary>
    /// Carries the boost amount and its duration into the removal coroutine.
    /// </summary>
    public struct HarvesterSpeedBoostBuff
    {
        public float buffValue;
        public float duration;
    }

    // navita abilities
    public float BinderBlinkCooldown            { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBinderBlinkCooldown(currentRank); } }
    public float BinderBlinkChargeDuration      { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBinderBlinkChargeDuration(currentRank); } }
    public float BinderBlinkTravelDistance      { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBinderBlinkTravelDistance(currentRank); } }
    public float BinderBlinkRadius              { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBinderBlinkRadius(currentRank); } }
    public float BinderBlinkNumberOfNavita      { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBinderBlinkNumberOfNavita(currentRank); } }

    public float DeadboltSuicideMaxDistance     { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetDeadboltSuicideMaxDistance(currentRank); } }
    public float DeadboltSuicideDamage          { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetDeadboltSuicideDamage(currentRank); } }
    public float DeadboltSuicideChargeTime      { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetDeadboltSuicideChargeTime(currentRank); } }
    public float DeadboltSuicideHealthPercent   { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetDeadboltSuicideHealthPercent(currentRank); } }

    public float ProliferatorSpawnNavitaCooldown { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetProliferatorSpawnNavitaCooldown(currentRank); } }

    public float BlockaderVolleyNumShots        { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBlockaderVolleyNumShots(currentRank); } }
    public float BlockaderVolleyShotDelay       { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetBlockaderVolleyShotDelay(currentRank); } }

    public float HarvesterHealCooldown          { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterHealCooldown(currentRank); } }
    public float HarvesterHealRadius            { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterHealRadius(currentRank); } }
    public float HarvesterHealHpPerSecond       { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterHealHpPerSecond(currentRank); } }

    public float HarvesterQuantumWakeCooldown           { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterQuantumWakeCooldown(currentRank); } }
    public float HarvesterQuantumWakeLifetime           { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterQuantumWakeLifetime(currentRank); } }
    public float HarvesterQuantumWakeSpeedBuffValue     { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterQuantumWakeSpeedBuffValue(currentRank); } }
    public float HarvesterQuantumWakeSpeedBuffDuration  { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetHarvesterQuantumWakeSpeedBuffDuration(currentRank); } }

    public float ScramblerBurstCooldown { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetScramblerBurstCooldown(currentRank); } }
    public float ScramblerBurstDamage { get { return Singleton<DefDataManager>.Instance.navitaAbilities.GetScramblerBurstDamage(currentRank); } }

    // initialize the lists of allowed stat types
    public override void AddAllowableStatTypes()
    {
        base.AddAllowableStatTypes();
        AddAllowedStatType(NavitaStatType.CurHp);
        AddAllowedStatType(NavitaStatType.MaxHp);
        AddAllowedStatType(NavitaStatType.Armor);
        AddAllowedStatType(NavitaStatType.AttackDelay1);
        AddAllowedStatType(NavitaStatType.AttackDelay2);
        AddAllowedStatType(NavitaStatType.Damage1);
        AddAllowedStatType(NavitaStatType.Damage2);
        AddAllowedStatType(NavitaStatType.Range1);
        AddAllowedStatType(NavitaStatType.Range2);
        AddAllowedStatType(NavitaStatType.MoveSpeed);
    }

    // locates objects and assigns the variables
    public override void LocateObjects()
    {
        base.LocateObjects();

        // The mesh starts hidden; SetVisible turns it on once the Navita enters the pulsar radius.
        navitaMeshRenderer.enabled = false;
    }    

    /// <summary>
    /// Order matters: rankDef must be updated before SetData reads it, and the triggers and
    /// abilities then refresh from the new data before the buffs are rebuilt.
    /// </summary>
    void RankChanged()
    {
        var navitaRanks = navitaDef.GetRankDefs();

        if (navitaRanks == null || navitaRanks.Count == 0)
        {
            Debug.LogError("Navita {0} has no ranks defined, please add some to the navitaRank worksheet in the defdata spreadsheet", gameObject.name);
        }
        rankDef = navitaRanks[currentRank];

        SetData();

        foreach (NavitaRangeTrigger trigger in rangeTriggers)
        {
            trigger.RankChanged();
        }

        foreach (NavitaAbility ability in abilities)
        {
            ability.RankChanged();
        }

        SetBuffs();
    }

    // overridden required initialization
    public override void Initialize()
    {
        base.Initialize();

        // defId must be set before Initialize, because it selects the definition that all rank
        // data comes from.
        navitaDef = Singleton<DefDataManager>.Instance.GetNavitaDef(defId);
        var navitaRanks = navitaDef.GetRankDefs();
        if (navitaRanks == null || navitaRanks.Count == 0)
        {
            Debug.LogError("Navita {0} has no ranks defined, please add some to the navitaRank worksheet in the defdata spreadsheet", gameObject.name);
        }
        rankDef = navitaRanks[currentRank];

        // The route animator asks CurrentSpeed for its speed and reports each move to Reposition,
        // so slows and speed-ups reach the movement through this link.
        routeAnimator.SetSpeed += CurrentSpeed;
        routeAnimator.OnMove += Reposition;

        foreach (NavitaRangeTrigger trigger in rangeTriggers)
        {
            trigger.Initialize(this);
        }

        foreach (NavitaAbility ability in abilities)
        {
            ability.Initialize(this, navitaDef);
        }

        SetBuffs();
    }

    // overridden initialize stat data function, need to call this for base class to work,
    // also need to do any the local needs here
    public override void SetData()
    {
        base.SetData();

        // Health and both damage values scale by the wave strength and the overspawn multiplier;
        // for example, maxHp 100 with multipliers 1.5 and 2 gives 300.
        InitializeMaxHp(rankDef.maxHp * WaveManager.strengthMultiplier * Singleton<Match>.Instance.navitaOverSpawnMultiplier);

        // The per-prefab armorOverride is added on top of the rank armor.
        SetBaseStat(NavitaStatType.Armor, rankDef.armor + armorOverride);

        SetBaseStat(NavitaStatType.MoveSpeed, rankDef.moveSpeed);

        SetBaseStat(NavitaStatType.AttackDelay1, rankDef.attackDelay1);

        SetBaseStat(NavitaStatType.AttackDelay2, rankDef.attackDelay2);

        SetBaseStat(NavitaStatType.Damage1, rankDef.damage1 * WaveManager.strengthMultiplier * Singleton<Match>.Instance.navitaOverSpawnMultiplier);

        SetBaseStat(NavitaStatType.Damage2, rankDef.damage2 * WaveManager.strengthMultiplier * Singleton<Match>.Instance.navitaOverSpawnMultiplier);

        SetBaseStat(NavitaStatType.Range1, rankDef.attackRadius1);

        SetBaseStat(NavitaStatType.Range2, rankDef.attackRadius2);

        DataIntegrityCheck();
    }

    // Update is called once per frame
    void Update () 
    {
        // The orbit stays frozen while stunned.
        if (mMovingIntoTorusPosition || mFollowingTorus )
        {
            if (!stunned)
            {
                TorusKnot();
            }
        }

        // Time gathers only while damage over time lasts; when it runs out, the health bar goes
        // back from the cyan tint to green.
        if (mDamageOverTimeRemainingDuration > 0f)
        {
            mDamageOverTimeTick += Time.deltaTime;
            mDamageOverTimeRemainingDuration -= Time.deltaTime;
            // stop
            if (mDamageOverTimeRemainingDuration <= 0f)
            {
                healthbar.foreSprite.color = Color.green;
            }
        }
        else
        {
            // With no damage over time running, the tick is cleared so partial time never carries
            // into a later effect.
            mDamageOverTimeTick = 0f;
        }

        // At most one tick is paid per frame. With 8 DPS each 0.25 s tick deals 2, and a 0.3 s
        // frame leaves 0.05 s toward the next tick.
        if (curHp > 0f && mDamageOverTimeTick >= DAMAGE_OVER_TIME_CHECK_INTERVAL)
        {
            mDamageOverTimeTick -= DAMAGE_OVER_TIME_CHECK_INTERVAL;
            TakeDamage(DAMAGE_OVER_TIME_CHECK_INTERVAL * mDamageOverTimeDPS);
        }

        if (mDying)
        {
            mDyingDuration += Time.deltaTime;
            // The opacity falls linearly over one second; at 0.5 s it is 0.5, and after that it
            // stays at 0.
            float opacity = Mathf.Lerp(1f, 0.0f, mDyingDuration / 1f);
            navitaMeshRenderer.material.SetFloat("_Opacity", opacity);
        }
    }

    public override void Reset()
    {
        // Prepares a pooled instance for a new life. The alive count raised here is lowered again
        // in OnDespawn.
        base.Reset();

        mCleanedUp = false;

        Singleton<Match>.Instance.numNavitaAlive++;

        // Registered by object name; CleanUp removes the same entry.
        PoolManager.NavitaPool.Add(gameObject.name, this);

        GiveFullHealthAndResetBars();

        // Removing before adding keeps a single handler however many times the instance is reused.
        routeAnimator.OnComplete -= StopMovement;
        routeAnimator.OnComplete += StopMovement;
        //set navita's occulus laps offset

        SetRandomOffset();

        routeAnimator.StartTween();

        ResetMeshRenderers();
        healthbar.foreSprite.color = Color.green;

        mProliferatorSpawning = false;
        mDying = false;
        stunned = false;

        if (actorAnimator != null)
        {
            actorAnimator.SetBool(NavitaAnimationNames.Stunned, false);
            actorAnimator.speed = 1;
        }

        // Setting mVisible to true first forces SetVisible(false) past its no-change check, so
        // every renderer and bar really gets hidden.
        mVisible = true;
        SetVisible(false);
        mMovingIntoTorusPosition = false;
        mFollowingTorus = false;
        mDamageOverTimeDPS = 0f;
        mDamageOverTimeRemainingDuration = 0f;
        mDamageOverTimeTick = 0f;
        mDamageRemainder = 0f;

        mHarvesterSpeedBoostActive = false;

        if (passiveEffectRangeRenderer != null)
        {
            passiveEffectRangeRenderer.enabled = false;  
        }   

        SetBuffs();

        // CleanUp disables the abilities, so they are switched back on here.
        foreach (NavitaRangeTrigger trigger in rangeTriggers)
        {
            trigger.enabled = true;
        }

        foreach (NavitaAbility ability in abilities)
        {
            ability.enabled = true;
        }
    }

    /// <summary>
    /// Clears and rebuilds the passive buffs from the current rank; the effect is activated only if
    /// at least one slot has a buff.
    /// </summary>
    private void SetBuffs()
    {
        passiveEffect.RemoveAllBuffs();
        passiveEffect.Deactivate();

        if (hasBuff1 || hasBuff2)
        {
            if (hasBuff1)
            {            
                passiveEffect.CreateBuff((BuffType)rankDef.buffType1, rankDef.buffValue1, this);
            }

            if (hasBuff2)
            { 
                passiveEffect.CreateBuff((BuffType)rankDef.buffType2, rankDef.buffValue2, this);
            }

            passiveEffect.Activate(rankDef.buffRadius);
        }

        // still show the renderer to show the buff radius
        passiveEffectRangeRenderer.transform.localScale = new Vector3(rankDef.buffRadius * 2f, rankDef.buffRadius * 2f, 0f);
    }


    /// <summary>
    /// HandleDeath and ReturnToPool can both run for one death; the flag makes the second call a
    /// no-op.
    /// </summary>
    void CleanUp()
    {
        if (mCleanedUp == true)
        {
            return;
        }

        mCleanedUp = true;

        mMovingIntoTorusPosition = false;
        mFollowingTorus = false;

        StopAllCoroutines();

        routeAnimator.Pause();

        // Drops this Navita from every EDC array's in-range list and clears that array's target if
        // it was aiming here, so no tower keeps tracking it.
        EdcArray edc = null;
        List<EdcArray> edcs = PoolManager.EdcArrayPool;
        for (int i = 0; i < edcs.Count; i++)
        {
            edc = edcs[i];
            if (edc.inRange.Contains(this))
            {
                edc.inRange.Remove(this);
                if (edc.currentTarget == transform)
                {
                    edc.currentTarget = null;
                }
            }
        }

        foreach (NavitaAbility ability in abilities)
        {
            ability.enabled = false;
        }

        passiveEffect.Deactivate();

        PoolManager.NavitaPool.Remove(gameObject.name);
    }

    /// <summary>
    /// The cross product of the facing and up vectors gives a sideways axis. Facing (0,0,1) with up
    /// (0,1,0) gives (-1,0,0), so an xOffset of 5 and a yOffset of 25 place it at (-5,25,0) from
    /// the route point.
    /// </summary>
    public virtual Vector3 GetNavitaOffset(Vector3 faceDirection)
    {
        return Vector3.Cross(faceDirection, transform.up) * xOffset + Vector3.up * yOffset;
    }

    /// <summary>
    /// yOffset is the configured height plus or minus half the limit. xOffset is redrawn from [-L,
    /// L] until it differs from the previous one by at least L/2. With L 10 and a previous offset
    /// of 3, a draw of 5 is rejected and -4 is accepted.
    /// </summary>
    void SetRandomOffset()
    {
        float LimitRange = Singleton<DefDataManager>.Instance.matchConstants.NavitaRandomOffsetLimit;
        yOffset = Singleton<DefDataManager>.Instance.matchConstants.NavitaVerticalOffset + UnityEngine.Random.Range(-LimitRange / 2, LimitRange / 2);

        float previousPos = xOffset;
        bool accepted = false;
        while(!accepted)
        {
            xOffset = UnityEngine.Random.Range(-LimitRange, LimitRange);
            if(Mathf.Abs(xOffset - previousPos) >= LimitRange / 2)
            {
                accepted = true;
            }
        }
    }

    public virtual void Reposition(Vector3 positionOnRoute, Vector3 faceDirection)
    {
        // The speed is cached each move, so a slow or speed-up changes both the easing rate and
        // the turning rate.
        currentSpeed = CurrentSpeed();
        targetPosition = positionOnRoute + GetNavitaOffset(faceDirection);

        if (lerpPositions)
        {
            // The easing factor is deltaTime times speed: at speed 2 and 60 fps it covers about
            // 3.3 percent of the gap each frame.
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * (currentSpeed));
        }
        else
        {
            transform.position = targetPosition;
        }
        transform.forward = Vector3.Lerp(transform.forward, faceDirection, Time.deltaTime * (currentSpeed));
    }

    /// <summary>
    /// A random delay between 0 and maxDelay staggers deaths that happen together.
    /// </summary>
    public void DelayHandleDeath(float maxDelay)
    {
        float delay = UnityEngine.Random.Range(0, maxDelay);

        this.CallActionDelayed(HandleDeath, delay);
    }

    /// <summary>
    /// Without an animator it returns to the pool at once. Otherwise it plays the death animation,
    /// fades in Update, and returns when the animation notifier raises its death event.
    /// </summary>
    public void HandleDeath()
    {
        CleanUp();

        // Play sound on the death of the navita
        MasterAudio.PlaySound3DAtVector3(navitaDef.soundNameDeath, this.transform.position);

        if (actorAnimator == null)
        {
            ReturnToPool();
        }
        else
        {
            actorAnimator.SetTrigger(NavitaAnimationNames.Dead);

            mDying = true;
            mDyingDuration = 0f;

            if (animationNotifier != null)
            {
                animationNotifier.OnDeathEvent += ReturnToPool;            
            }
        }
    }

    public override void ReturnToPool()
    {
        // Calls CleanUp too, for the direct path that skips HandleDeath.
        CleanUp();

        mDying = false;

        base.ReturnToPool();
        // Despawning into the Enemies pool leads to OnDespawn, which lowers the alive count raised
        // in Reset.
        PoolManager.Pools["Enemies"].Despawn(this.gameObject);
    }

    public override void OnDespawn()
    {
        Singleton<Match>.Instance.numNavitaAlive--;
        base.OnDespawn();
    }

    void OnDisable()
    {
        // Pending coroutines are stopped when the object is deactivated.
        StopAllCoroutines();
    }

    public override void InitHealthbar()
    {
        base.InitHealthbar();
        healthbar.SetOffset(true, 0);
    }

    /// <summary>
    /// With bInvincibleNavita on, the base class is skipped, so health stays the same while the
    /// stats below are still recorded. With it off, a false result from the base class ends the
    /// call with no stats or rewards.
    /// </summary>
    public override bool TakeDamage(float damage)
    {
        float hpBeforeHit = curHp;

        if (Singleton<Match>.Instance.bInvincibleNavita == false)
        {
            if (base.TakeDamage(damage) == false)
            {
                return false;
            }
        }

        damage += mDamageRemainder;
        // The carried fraction is added before flooring. Hits of 2.4 and 2.4 record 2 and then 2,
        // carrying 0.8, and a third hit of 2.4 records 3.
        mDamageRemainder = damage % 1f;

        // Recorded damage is capped at the health left before the hit; 3.2 damage against 1.5
        // health records 1.
        damage = Mathf.Clamp(damage, Mathf.NegativeInfinity, hpBeforeHit);
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.DAMAGE_DEALT, Mathf.FloorToInt(damage));

        if (IsDead())
        {
            // Rewards and the kill stat are granted when the hit leaves the Navita dead.
            Singleton<Match>.Instance.navitaNanosEarned += rankDef.nanoReward;
            Singleton<Match>.Instance.ModifyAuricEnergy(rankDef.aeReward);
            Singleton<Match>.Instance.DisplayRewardLabel(transform.position, rankDef.aeReward);
            Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.NAVITA_KILLED, 1);
        }

        // A living Navita counts a hit only once two seconds have passed since the last counted
        // hit; a dead one starts its death handling.
        if (IsAlive() && Time.time > mLastHitTime + 2)
        {
            OnHit();
        }
        else if (IsDead())
        {
            HandleDeath();
        }

        // Bars are hidden at full health or on death, and shown when the Navita is damaged and
        // inside the pulsar radius.
        if (IsFullHp() || IsDead())
        {
            SetBars(false);
        }
        else if (mInPulsarRadius)
        {
            SetBars(true);
        }

        return true;
    }

    private void DataIntegrityCheck()
    {
        bool hasTwoAttackRanks = false;

        foreach (NavitaRangeTrigger trigger in rangeTriggers)
        {
            if (trigger.attackValueSetToUse == 2)
            {
                hasTwoAttackRanks = true;
                break;
            }
        }

        if (hasTwoAttackRanks == false)
        {
            if (rankDef.damage2 != 0f ||
                rankDef.attackDelay2 != 0f ||
                rankDef.attackConeAngle2 != 0f ||
                rankDef.attackRadius2 != 0f)
           {
           }
        }
    }

    public void SetProliferatorSpawning(bool spawning)
    {
        // Stunning first keeps the flag set in SetVisible, which then returns early, so the Navita
        // stays as it was for the 1.5 s stun. Passing false forces it visible through alwaysSet.
        if (spawning == true)
        {
            Stun(1.5f);
        }

        mProliferatorSpawning = spawning;
        SetVisible(spawning == false, true);
    }

    /// <summary>
    /// Returns early when nothing changes, unless alwaysSet is passed, or while proliferator
    /// spawning is in progress. When showInvisibleNavita is set, everything is drawn regardless of
    /// visible.
    /// </summary>
    public void SetVisible(bool visible, bool alwaysSet = false)
    {
        // any time a navita is shown on the pulsar screen, end the speed up animation
        if (Singleton<Match>.Instance.spedUp == true && visible == true)
        {
            Singleton<Match>.Instance.EndSpeedUp();
        }

        EnsureBarsExist();

        // A leftover spawning flag is cleared once the stun is over, so it blocks only during the
        // stun.
        if (mProliferatorSpawning == true && stunned == false)
        {
            mProliferatorSpawning = false;
        }

        if ((visible == mVisible && alwaysSet == false) || mProliferatorSpawning == true)
        {
            return;
        }

        mVisible = visible;
        // Visibility and targetability change together: a Navita is targetable exactly while shown
        // in the pulsar radius.
        mInPulsarRadius = visible;

        if (visible)
        {
            // A type's intro can start only at the moment it becomes visible.
            CheckNavitaIntros();            
        }

        if (Singleton<Match>.Instance.showInvisibleNavita == false)
        {
            if (navitaMeshRenderer != null)
            {
                navitaMeshRenderer.enabled = visible;
            }

            if (targetableIndicatorRenderer != null)
            {
                targetableIndicatorRenderer.enabled = visible && mShowInRangeIndicator;
            }

            // Range discs are drawn only when the constant allows them and the Navita has a buff;
            // otherwise a disc left on is switched off.
            if (Constants.SHOW_NAVITA_RANGE_INDICATORS && (hasBuff1 || hasBuff2))
            {
                passiveEffectRangeRenderer.enabled = visible;
            }
            else if (passiveEffectRangeRenderer.enabled == true)
            {
                passiveEffectRangeRenderer.enabled = false;
            }

            foreach (GameObject subMesh in navitaVisibiltyToggles)
            {
                subMesh.SetActive(visible);
            }

            SetBars(visible);
            UpdateAmbientParticleVisibility(visible);
        }
        else
        {
            if (navitaMeshRenderer != null)
            {
                navitaMeshRenderer.enabled = true;
            }

            if (targetableIndicatorRenderer != null)
            {
                targetableIndicatorRenderer.enabled = mShowInRangeIndicator;
            }

            if (Constants.SHOW_NAVITA_RANGE_INDICATORS)
            {
                if (hasBuff1 || hasBuff2)
                {
                    passiveEffectRangeRenderer.enabled = true;
                }
            }

            SetBars(true);
            UpdateAmbientParticleVisibility(true);
        }
    }

    /// <summary>
    /// Skipped when no tactical state is active or notifications are pending. For each of the six
    /// listed types, the intro shows once, and its flag is set at once so it never repeats.
    /// </summary>
    private void CheckNavitaIntros()
    {
        if (TacticalStateMachine.Instance.currentStateType == TacticalStateType.None ||
            Singleton<NotificationManager>.Instance.HasActiveNotifications())
        {
            return;
        }
            
        switch (defId)
        {
            case (int)Navitas.Scrambler:
                // if we don't have the scrambler intro down yet then show it
                if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SCRAMBLER_INTRO))
                {
                    StartNavitaIntro();
                    Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SCRAMBLER_INTRO);
                }
                break;
            case (int)Navitas.Blockader:
                // if we don't have the blockader intro down yet then show it
                if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.BLOCKADER_INTRO))
                {
                    StartNavitaIntro();
                    Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.BLOCKADER_INTRO);
                }
                break;
            case (int)Navitas.Deadbolt:
                // if we don't have the deadbolt intro down yet then show it
                if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.DEADBOLT_INTRO))
                {
                    StartNavitaIntro();
                    Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.DEADBOLT_INTRO);
                }
                break;
            case (int)Navitas.Harvester:
                // if we don't have the harvester intro down yet then show it
                if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.HARVESTER_INTRO))
                {
                    StartNavitaIntro();
                    Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.HARVESTER_INTRO);
                }
                break;
            case (int)Navitas.Proliferator:
                // if we don't have the proliferator intro down yet then show it
                if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.PROLIFERATOR_INTRO))
                {
                    StartNavitaIntro();
                    Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.PROLIFERATOR_INTRO);
                }
                break;
            case (int)Navitas.Scourger:
                // if we don't have the scourger intro down yet then show it
                if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.SCOURGER_INTRO))
                {
                    StartNavitaIntro();
                    Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SCOURGER_INTRO);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Starts a chain: zoom the camera, then NavitaIntroZoomComplete moves the camera onto this
    /// Navita, then ShowNavitaIntro opens the popup 0.6 s later. Input stays off from here until
    /// the popup opens.
    /// </summary>
    private void StartNavitaIntro()
    {
        // The static callback is assigned rather than added, so it replaces any earlier handler.
        DragMap.OnTweenCameraToHeightComplete = NavitaIntroZoomComplete;

        // zoom the camera on the for the introduction
        Singleton<DragMap>.Instance.TweenCameraToHeight(Singleton<DefDataManager>.Instance.matchConstants.MinMatchCameraHeight, 0.6f);
        
        Singleton<InputManager>.Instance.SetInputActive(false);
        
        // turn off pulsar input too
        CreatePulsarButton[] createPulsarButtons = (CreatePulsarButton[])FindObjectsOfType(typeof(CreatePulsarButton));
        
        if (createPulsarButtons.Length > 0)
        {
            // Only the first pulsar toggle found is switched off.
            createPulsarButtons[0].toggleButton.IsOn = false;
        }
    }

    private void NavitaIntroZoomComplete()
    {
        transform.MoveCameraToTransform(.6f);
        this.CallActionDelayed(ShowNavitaIntro, .6f);
    }

    private void ShowNavitaIntro()
    {
        // Clearing the callback stops later camera zooms from restarting the intro.
        DragMap.OnTweenCameraToHeightComplete = null;

        // pass the navita def, navita rank, navita object
        PopupDataNavitaIntro navitaIntroPopupDataObj = new PopupDataNavitaIntro(navitaDef);
        Singleton<PopupManager>.Instance.ShowPopupOnStack<PopupNavitaIntro>(navitaIntroPopupDataObj, true);

        Singleton<InputManager>.Instance.SetInputActive(true);
    }

    private void UpdateAmbientParticleVisibility(bool isVisible)
    {
        if (isVisible == true)
        {            
            // Child particles are looked up on every call, so particles added later are included
            // too.
            AmbientParticle[] ambientParticles = gameObject.GetComponentsInChildren<AmbientParticle>();
            foreach (AmbientParticle particle in ambientParticles)
            {
                particle.particle.Play();
            }
        }
        else
        {            
            AmbientParticle[] ambientParticles = gameObject.GetComponentsInChildren<AmbientParticle>();
            foreach (AmbientParticle particle in ambientParticles)
            {
                particle.particle.Stop();
            }
        }
    }

    private void ResetMeshRenderers()
    {
        // Restores full opacity after the death fade, and hides the mesh until SetVisible shows
        // it.
        navitaMeshRenderer.material.SetFloat("_Opacity", 1f);
        navitaMeshRenderer.enabled = false;
        targetableIndicatorRenderer.enabled = false;
    }

    public void SetTargetableIndicator(bool targetable)
    {
        mShowInRangeIndicator = targetable;
        targetableIndicatorRenderer.enabled = (mShowInRangeIndicator && mInPulsarRadius);
    }

    /// <summary>
    /// Runs when the route ends. Binder blink abilities are switched off. A Scourger turns to face
    /// the pulsar point and stays there; every other kind starts flying to the orbit, keeping the y
    /// part of its facing as the orbit's rotation.
    /// </summary>
    public void StopMovement(AnimateOnRoute obj)
    {
        foreach(NavitaAbility ability in abilities) 
        {
            if (ability is NavitaAbilityBinderBlink) 
            {
                ability.enabled = false;
            }
        }

        if (defId != (int)Navitas.Scourger)
        {
            mAngleVector3.y = transform.forward.y;
            mMovingIntoTorusPosition = true;
        }
        else
        {
            transform.LookAt(Singleton<MatchManager>.Instance.PointZeroPulsar.transform);
        }
    }

    /// <summary>
    /// Samples a trefoil-knot curve around the pulsar point, with y as a vertical wave above it. At
    /// theta 0 the point is (0, 1.235, -1), and a radius of 6 scales it to (0, 7.41, -6).
    /// </summary>
    void TorusKnot()
    {
        mTorusKnot.x = ((Mathf.Sin(mTheta)) + (2 * Mathf.Sin(2 * mTheta)));
        mTorusKnot.y = ((Mathf.Sin(3 * mTheta) * 0.5f) + 1.235f);
        mTorusKnot.z = ((Mathf.Cos(mTheta)) - (2 * Mathf.Cos(2 * mTheta)));
        mTorusKnot = (mTorusKnot * mRadius);
        mNewPos = (Singleton<MatchManager>.Instance.PointZeroPulsar.transform.position + mTorusKnot);

        mNewPos = MathHelpers.RotatePointAroundPivot(mNewPos, Singleton<MatchManager>.Instance.PointZeroPulsar.transform.position, mAngleVector3);

        if (mMovingIntoTorusPosition)
        {
            // While approaching, it moves at 5 units per second until it is within 1 unit of the
            // curve point, then it switches to following.
            if (Vector3.Distance(transform.position, mNewPos) > 1)
            {
                transform.LookAt(mNewPos);
                transform.position = Vector3.MoveTowards(transform.position, mNewPos, Time.deltaTime * 5f);
            }
            else
            {
                mMovingIntoTorusPosition = false;
                mFollowingTorus = true;
            }
        }
        else
        {
            // Theta grows by moveSpeed/10 per second; at moveSpeed 5 one loop of 2π takes about
            // 12.6 s.
            mTheta += (Time.deltaTime) * (moveSpeed / 10);
            mNewPos = MathHelpers.RotatePointAroundPivot(mNewPos, Singleton<MatchManager>.Instance.PointZeroPulsar.transform.position, mAngleVector3);
            transform.position = Vector3.Lerp(transform.position, mNewPos, Time.deltaTime);
            // It faces along the step from its last position to the new target.
            transform.forward = mNewPos - mLastPos;
            mLastPos = transform.position;
        }
    }
    void OnHit()
    {
        mLastHitTime = Time.time;
    }

    public void ShowHealAnimation()
    {
        // The effect spawns only while the Navita is visible and a heal effect prefab is assigned;
        // the particle is given this transform so it can follow.
        if (IsVisible() && Singleton<MatchEffects>.Instance.navitaHealFx)
        {
            GameObject particle = PoolManager.Pools["Particles"].Spawn(Singleton<MatchEffects>.Instance.navitaHealFx, transform.position, Quaternion.Euler(new Vector3(90f, 0f, 0f)));
            particle.GetComponent<NavitaParticle>().navitaTransform = transform;
        }
    }

    public void ShowBlinkAnimation()
    {
        PoolManager.Pools["Particles"].Spawn(Singleton<MatchEffects>.Instance.blinkFx,
                                 transform.position,  // position 
                                 Quaternion.LookRotation(transform.forward));    // rotation
    }

    /// <summary>
    /// Boosts do not stack: while one is active, a repeat call keeps the first value and only
    /// restarts the removal timer. A 3 s boost at t=0 renewed for 3 s at t=1 ends at t=4.
    /// </summary>
    public void ApplyHarvesterSpeedBoost(float buffValue, float duration)
    {
        if (mHarvesterSpeedBoostActive == false)
        {
            mHarvesterSpeedBoostActive = true;
            mHarvesterSpeedBoostValue = buffValue;
            ApplyBuff(BuffType.MoveSpeed, buffValue);
        }

        HarvesterSpeedBoostBuff buff = new HarvesterSpeedBoostBuff();
        buff.buffValue = mHarvesterSpeedBoostValue; // removed as it was applied
        buff.duration = duration;

        // Stopping by name works because the coroutine is also started by name.
        StopCoroutine("RemoveHarvesterSpeedBoost");
        StartCoroutine("RemoveHarvesterSpeedBoost", buff);
    }

    private IEnumerator RemoveHarvesterSpeedBoost(HarvesterSpeedBoostBuff buff)
    {
        // A zero duration still waits one frame before removing the boost.
        if (buff.duration == 0f)
        {
            yield return null;
        }
        else
        {
            yield return new WaitForSeconds(buff.duration);
        }

        mHarvesterSpeedBoostActive = false;
        RemoveBuff(BuffType.MoveSpeed, buff.buffValue);
    }

    public void Stun(float stunTime)
    {
        // An inactive object is left unstunned.
        if (gameObject.activeInHierarchy == false)
        {
            return;
        }

        routeAnimator.Pause();

        if (actorAnimator != null)
        {
            actorAnimator.SetBool(NavitaAnimationNames.Stunned, true);
        }

        stunned = true;        
        int stun = ++mStunCount; // a later stun replaces this one; the Navita's other delayed actions go on
        // A 2 s stun at t=0 followed by a 1 s stun at t=1.5 ends at t=2.5, and the check at t=2
        // does nothing.
        this.CallActionDelayed(() => { if (stun == mStunCount) StunOver(); }, stunTime);
    }

    /// <summary>
    /// Movement and animation resume only if the Navita is still alive; the spawning flag is
    /// cleared either way.
    /// </summary>
    private void StunOver()
    {
        if (IsAlive() == true)
        {
            routeAnimator.Resume();

            stunned = false;

            if (actorAnimator != null)
            {
                actorAnimator.SetBool(NavitaAnimationNames.Stunned, false);
            }
        }

        mProliferatorSpawning = false;
    }

    /// <summary>
    /// A new effect replaces any running one: duration and DPS are overwritten and the tick
    /// restarts. The bar stays cyan until Update sees the duration run out.
    /// </summary>
    public void DamageOverTime(float time, float damage)
    {
        healthbar.foreSprite.color = Color.cyan * 1.3f;

        mDamageOverTimeRemainingDuration = time;
        mDamageOverTimeDPS = damage;
        mDamageOverTimeTick = 0f;
    }            
}
