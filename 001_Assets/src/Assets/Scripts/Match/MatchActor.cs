/*
 * Base component for match actors that keeps three stat sets: base values written by subclasses,
 * accumulated buff modifiers, and current values derived from the two. OnSpawn calls Reset, which
 * assigns a fresh unique id, runs Initialize once per instance to build the allowed-stat table and
 * find the animator, then clears all stats through SetData. SetBaseStat, ApplyBuff and RemoveBuff
 * each rerun RecalculateStats, which derives only the stat groups marked allowed, so a stat has no
 * current value until AddAllowedStatType has flagged it. The health bar is created lazily by
 * EnsureBarsExist and refreshed after hp or buff changes, and TakeDamage scales incoming damage
 * down by armor before lowering hp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pds;

public class MatchActor : MonoBehaviour, IDamageable, IDefData
{
    /// <summary>
    /// Clamp range for the move speed multiplier 1 + MoveSpeed buff, so speed never falls below a
    /// tenth of base or exceeds twenty times base.
    /// </summary>
    private const float MIN_SPEED_BUFF = 0.1f;
    private const float MAX_SPEED_BUFF = 20.0f;
    /// <summary>
    /// Attack delays are divided by a bonus clamped to 1..2, so a negative buff can never lengthen
    /// delays and a delay is at most halved.
    /// </summary>
    private const float MIN_ATTACK_DELAY_BUFF = 1.0f;
    private const float MAX_ATTACK_DELAY_BUFF = 2.0f;
    /// <summary>
    /// Damage multiplier range: from 1% of base damage up to double.
    /// </summary>
    private const float MIN_DAMAGE_BUFF = 0.01f;
    private const float MAX_DAMAGE_BUFF = 2.0f;

    /// <summary>
    /// Invoked by TakeDamage with this actor, after hp has been lowered, and only when the
    /// armor-reduced damage is positive.
    /// </summary>
    public MatchActorCallback OnTakeDamage;
    public Progressbar healthbar = null;
    public Animator actorAnimator;

    /// <summary>
    /// Base values come only from SetBaseStat; current values are rebuilt from them in
    /// RecalculateStats, except CurHp, which changes through ModifyHp and GiveFullHp.
    /// </summary>
    protected ActorStats mBaseStats = new ActorStats(); //stats are ordered dynamically
    protected ActorStats mCurStats = new ActorStats(); //stats are ordered dynamically
    /// <summary>
    /// Holds the summed buff value per BuffType plus the mBuffed flags read by IsBuffed.
    /// </summary>
    BuffStats mBuffStats = new BuffStats();
    /// <summary>
    /// Holds the health fraction across a buffed MaxHp change so CurHp can be rescaled to it.
    /// </summary>
    private float mCurPercentHealth;
    /// <summary>
    /// Keys 0..ActorStatTypeWrapper.LastValue, all false until flagged; the indexer throws for any
    /// key before AddAllowableStatTypes has filled the table.
    /// </summary>
    private Dictionary<int, bool> mAllowedStatTypes = new Dictionary<int, bool>();
    /// <summary>
    /// Set by EnsureBarsExist and never cleared here, so the bar setup runs once per instance, even
    /// across despawns.
    /// </summary>
    private bool mHealthbarInitialized;

    /// <summary>
    /// Set on the first Reset so Initialize runs once, while pooled respawns only reset data.
    /// </summary>
    public bool isInitialized { get; private set; }
    public ActorStats CurStats { get { return mCurStats; } }
    public BuffStats BuffStats { get { return mBuffStats; } }
    public float maxHp { get { return mCurStats.maxHp; } }
    public float curHp { get { return mCurStats.curHp; } }
    public float armor { get { return mCurStats.Get(ActorStatType.Armor); } }

    public float attackDelay1 { get { return mCurStats.Get(ActorStatType.AttackDelay1); } }
    public float attackDelay2 { get { return mCurStats.Get(ActorStatType.AttackDelay2); } }
    public float damage1 { get { return mCurStats.Get(ActorStatType.Damage1); } }
    public float damage2 { get { return mCurStats.Get(ActorStatType.Damage2); } }
    public float range1 { get { return mCurStats.Get(ActorStatType.Range1); } }
    public float range2 { get { return mCurStats.Get(ActorStatType.Range2); } }
    public float moveSpeed { get { return mCurStats.Get(ActorStatType.MoveSpeed); } }

    public bool HasMaxHP { get { return mCurStats.HasMaxHP; } }

    public float PercentHealth() { return mCurStats.PercentHealth(); }
    public bool IsFullHp() { return mCurStats.IsFullHp(); }
    public void GiveFullHp() { mCurStats.GiveFullHp(); }
    /// <summary>
    /// Refreshes only bar visibility and value; the HUD and pulsar text updates in UpdateHealthBar
    /// are not triggered from here.
    /// </summary>
    public virtual void ModifyHp(float delta)
    {
        mCurStats.ModifyHp(delta);
        UpdateHealthBarVisibilityAndValue();
    }

    /// <summary>
    /// Example: curHp 37.5 of maxHp 50 gives 75; the clamp keeps results within 0..100.
    /// </summary>
    public int healthAsIntPercent { get { return (int) Mathf.Clamp(curHp / maxHp * 100.0f, 0.0f, 100.0f); } }
    /// <summary>
    /// Armor is capped at MaxArmor and read as a percentage, so armor 25 yields 0.25 when MaxArmor
    /// is at least 25.
    /// </summary>
    public float armorAsPercent { get { return Mathf.Clamp(armor, 0.0f, Singleton<DefDataManager>.Instance.matchConstants.MaxArmor) / 100.0f; } }

    public void OnSpawn()
    {
        Reset();
    }

    /// <summary>
    /// Marks every stat type disallowed; Dictionary.Add throws on a second run, so the table must
    /// be filled only once, which the isInitialized guard in Reset provides.
    /// </summary>
    public virtual void AddAllowableStatTypes()
    {
        for (int i = 0; i <= ActorStatTypeWrapper.LastValue; i++)
        {
            mAllowedStatTypes.Add(i, false);
        }
    }
    /// <summary>
    /// Searches children only when no animator was assigned in the inspector.
    /// </summary>
    public virtual void LocateObjects()
    {
        if (actorAnimator == null)
        {
            actorAnimator = GetComponentInChildren<Animator>();
        }
    }
    public virtual void Initialize()
    {
        AddAllowableStatTypes();
        LocateObjects();
    }
    /// <summary>
    /// uniqueIdString takes the id before the post-increment, so if GetUniqueId returns 7 the
    /// string ends in 7 while uniqueId is left at 8.
    /// </summary>
    public virtual void Reset()
    {
        //unique id
        uniqueId = Singleton<Match>.Instance.GetUniqueId();
        uniqueIdString = this.GetType().Name + (uniqueId++);

        if (!isInitialized)
        {
            isInitialized = true;
            Initialize();
        }

        // Runs after Initialize so the allowed-stat table exists before any stat is set.
        SetData();
    }

    public virtual void SetData()
    {
        ResetAllStats();
    }

    /// <summary>
    /// Animator speed set by a MoveSpeed buff is not restored here.
    /// </summary>
    public void ResetAllStats()
    {
        mBaseStats.Reset();
        mCurStats.Reset();
        mBuffStats.Reset();
    }

    public virtual void ReturnToPool()
    {

    }

    /// <summary>
    /// The bar is hidden and reset but kept for reuse on the next spawn; OnDestroy removes its
    /// separate GameObject.
    /// </summary>
    public virtual void OnDespawn()
    {
        if (healthbar != null)
        {
            healthbar.Disable();
            healthbar.Reset(true);
        }
    }

    public virtual void OnDestroy()
    {
        if (healthbar != null)
        {
            Destroy(healthbar.gameObject);
        }
    }

    /// <summary>
    /// EnsureBarsExist guarantees healthbar is non-null before Reset is called on it.
    /// </summary>
    public void GiveFullHealthAndResetBars()
    {
        GiveFullHp();
        EnsureBarsExist();
        healthbar.Reset(true);
    }

    /// <summary>
    /// Each overload casts its enum's numeric value straight to ActorStatType, so that number picks
    /// the slot that gets flagged.
    /// </summary>
    public void AddAllowedStatType(int statType)
    {
        AddAllowedStatType((ActorStatType) statType);
    }

    public void AddAllowedStatType(EdcArrayStatType statType)
    {
        AddAllowedStatType((ActorStatType) statType);
    }

    public void AddAllowedStatType(PulsarStatType statType)
    {
        AddAllowedStatType((ActorStatType) statType);
    }

    public void AddAllowedStatType(NavitaStatType statType)
    {
        AddAllowedStatType((ActorStatType) statType);
    }

    public void AddAllowedStatType(NavitaPortalStatType statType)
    {
        AddAllowedStatType((ActorStatType) statType);
    }

    /// <summary>
    /// Flagging an already allowed stat changes nothing; a value outside the table throws.
    /// </summary>
    public void AddAllowedStatType(ActorStatType statType)
    {
        if (mAllowedStatTypes[(int) statType] == true)
        {
            return; //stat is already there
        }
        mAllowedStatTypes[(int) statType] = true;
    }

    /// <summary>
    /// Same numeric cast as the AddAllowedStatType overloads.
    /// </summary>
    protected void SetBaseStat(PulsarStatType statType, float value)
    {
        SetBaseStat((int) statType, value);
    }

    protected void SetBaseStat(NavitaStatType statType, float value)
    {
        SetBaseStat((int) statType, value);
    }

    protected void SetBaseStat(EdcArrayStatType statType, float value)
    {
        SetBaseStat((int) statType, value);
    }

    protected void SetBaseStat(ActorStatType statType, float value)
    {
        SetBaseStat((int) statType, value);
    }

    /// <summary>
    /// Every base change triggers a full recalculation of all allowed stats.
    /// </summary>
    protected void SetBaseStat(int statType, float value)
    {
        mBaseStats.Set(statType, value);
        RecalculateStats();
    }

    /// <summary>
    /// GiveFullHp runs after the recalculation so current hp is filled to the newly derived max.
    /// </summary>
    protected void InitializeMaxHp(float hp)
    {
        SetBaseStat(ActorStatType.MaxHp, hp);
        GiveFullHp();
    }

    /// <summary>
    /// Recalculates and redraws bars for callers that changed stats outside the buff methods.
    /// </summary>
    public void ManualRecalculate()
    {
        RecalculateStats();
        UpdateHealthBar();
        UpdateArmorBar();
    }

    public void ApplyBuff(int buffType, float buffValue)
    {
        ApplyBuff((BuffType) buffType, buffValue);
    }

    /// <summary>
    /// Modify adds buffValue to the running total for that type; the flag is set even when other
    /// buffs of the type are already active.
    /// </summary>
    public void ApplyBuff(BuffType buffType, float buffValue)
    {
        mBuffStats.Modify(buffType, buffValue);
        mBuffStats.mBuffed[(int) buffType] = true;

        RecalculateStats();

        if (buffType == BuffType.MoveSpeed && actorAnimator != null)
        {
            // Uses this call's buffValue, not the running total: 0.3 gives animator speed 1.3, and
            // 1.5 is capped at 2.0.
            actorAnimator.speed = Mathf.Min(1.0f + buffValue, 2.0f);
        }

        UpdateHealthBar();
        UpdateArmorBar();
    }

    public void RemoveBuff(int buffType, float buffValue)
    {
        RemoveBuff((BuffType) buffType, buffValue);
    }

    /// <summary>
    /// Subtracts the value given, so it must match what ApplyBuff added; the flag is cleared even
    /// if other buffs of this type remain in the total.
    /// </summary>
    public void RemoveBuff(BuffType buffType, float buffValue)
    {
        mBuffStats.Modify(buffType, -buffValue);
        mBuffStats.mBuffed[(int) buffType] = false;

        RecalculateStats();

        if (buffType == BuffType.MoveSpeed && actorAnimator != null)
        {
            actorAnimator.speed = 1.0f;
        }

        if (buffType == BuffType.MaxHp && mBuffStats.Get(BuffType.MaxHp) == 0.0f) // else RecalculateStats kept the health's percentage
        {
            // With no MaxHp buff left, RecalculateStats restored the base max without rescaling
            // hp, so the buff's share is removed: buffValue 0.5 and curHp 150 give 150 - 100 = 50
            // taken off.
            float hpFromBuff = curHp - curHp * (1.0f / (1.0f + buffValue));
            ModifyHp(-hpFromBuff);
        }

        UpdateHealthBar();
        UpdateArmorBar();
    }

    public bool IsBuffed(BuffType buffType)
    {
        return mBuffStats.mBuffed[(int) buffType];
    }

    /// <summary>
    /// Each allowed group derives its current value from base and buff; the first stat of each pair
    /// (AttackDelay1, Damage1, Range1) also gates its second.
    /// </summary>
    protected void RecalculateStats()
    {
        if (mAllowedStatTypes[(int) ActorStatType.MaxHp])
        {
            // Without a MaxHp buff, current max equals base and curHp is left as is; with a buff
            // the health fraction is kept, e.g. base 100, buff 0.5, 80% health gives max 150 and
            // hp 120.
            if (mBuffStats.Get(BuffType.MaxHp) == 0.0f)
            {
                mCurStats.Set(ActorStatType.MaxHp, mBaseStats.Get(ActorStatType.MaxHp));
            }
            else
            {
                mCurPercentHealth = PercentHealth();
                mCurStats.Set(ActorStatType.MaxHp, mBaseStats.Get(ActorStatType.MaxHp) * (1.0f + mBuffStats.Get(BuffType.MaxHp)));
                mCurStats.Set(ActorStatType.CurHp, maxHp * mCurPercentHealth);
            }
        }

        if (mAllowedStatTypes[(int) ActorStatType.AttackDelay1])
        {
            // Example: buff 0.5 makes bonus 1.5, so a base delay of 3.0 becomes 2.0.
            float bonus = 1.0f + mBuffStats.Get(BuffType.AttackDelay);
            bonus = Mathf.Clamp(bonus, MIN_ATTACK_DELAY_BUFF, MAX_ATTACK_DELAY_BUFF);

            mCurStats.Set(ActorStatType.AttackDelay1, mBaseStats.Get(ActorStatType.AttackDelay1) / bonus);
            mCurStats.Set(ActorStatType.AttackDelay2, mBaseStats.Get(ActorStatType.AttackDelay2) / bonus);
        }

        if (mAllowedStatTypes[(int) ActorStatType.Damage1])
        {
            float bonus = 1.0f + mBuffStats.Get(BuffType.Damage);
            bonus = Mathf.Clamp(bonus, MIN_DAMAGE_BUFF, MAX_DAMAGE_BUFF);

            mCurStats.Set(ActorStatType.Damage1, mBaseStats.Get(ActorStatType.Damage1) * bonus);
            mCurStats.Set(ActorStatType.Damage2, mBaseStats.Get(ActorStatType.Damage2) * bonus);
        }

        if (mAllowedStatTypes[(int) ActorStatType.Range1])
        {
            // Range has no clamp: a buff of -0.2 gives 0.8 times base range.
            mCurStats.Set(ActorStatType.Range1, mBaseStats.Get(ActorStatType.Range1) * (1.0f + mBuffStats.Get(BuffType.RangeRadius)));
            mCurStats.Set(ActorStatType.Range2, mBaseStats.Get(ActorStatType.Range2) * (1.0f + mBuffStats.Get(BuffType.RangeRadius)));
        }

        if (mAllowedStatTypes[(int) ActorStatType.Armor])
        {
            // Armor buffs add flat points rather than scaling base armor.
            mCurStats.Set(ActorStatType.Armor, mBaseStats.Get(ActorStatType.Armor) + mBuffStats.Get(BuffType.Armor));
        }

        if (mAllowedStatTypes[(int) ActorStatType.MoveSpeed])
        {
            // Example: buff -0.95 makes 0.05, clamped to 0.1, so base speed 5 becomes 0.5.
            float speedBuff = 1.0f + mBuffStats.Get(BuffType.MoveSpeed);
            speedBuff = Mathf.Clamp(speedBuff, MIN_SPEED_BUFF, MAX_SPEED_BUFF);
            mCurStats.Set(ActorStatType.MoveSpeed, mBaseStats.Get(ActorStatType.MoveSpeed) * speedBuff);
        }
    }

    /// <summary>
    /// Beyond bar visibility, notifies the HUD for PointZeroPulsar and refreshes the pulsar hp text
    /// for Pulsar; both type checks run independently.
    /// </summary>
    private void UpdateHealthBar()
    {
        if (healthbar == null)
        {
            return;
        }

        UpdateHealthBarVisibilityAndValue();

        //we just did somethign to change our max hp, so we need to tell the hud it as well
        if (this is PointZeroPulsar)
        {
            Match.TriggerPlayerHpModified(0, (int) curHp, (int) maxHp);
        }
        if (this is Pulsar)
        {
            ((Pulsar) this).UpdatePulsarHpTextMesh();
        }
    }

    /// <summary>
    /// Pulsars and actors reporting IsVisible false always have the bar hidden; otherwise it shows
    /// when AlwaysShowHealthBars is set or when health is strictly between empty and full.
    /// </summary>
    protected void UpdateHealthBarVisibilityAndValue()
    {
        if (healthbar == null)
        {
            return;
        }

        float curPercentHealth = PercentHealth();

        //these were made backwards at some point
        if (IsVisible() && !(this is Pulsar))
        {
            if (Singleton<DefDataManager>.Instance.matchConstants.AlwaysShowHealthBars)
            {
                healthbar.Set(true, curPercentHealth);
            }
            else if (curPercentHealth == 0.0f || curPercentHealth == 1.0f)
            {
                healthbar.Set(false, curPercentHealth); //empty healthbars dissapear, undamaged actors do, too
            }
            else
            {
                healthbar.Set(true, curPercentHealth);
            }
        }
        else
        {
            healthbar.Set(false, curPercentHealth);
        }
    }

    /// <summary>
    /// The shield outline is shown exactly when the armor fraction is above zero.
    /// </summary>
    protected void UpdateArmorBarVisibilityAndValue()
    {
        if (healthbar != null)
        {
            if (armorAsPercent > 0.0f)
            {
                healthbar.shieldOutline.gameObject.SetActive(true); //show the armor bar
            }
            else
            {
                healthbar.shieldOutline.gameObject.SetActive(false); //hide the armor bar
            }
        }
    }

    private void UpdateArmorBar()
    {
        UpdateArmorBarVisibilityAndValue();
    }

    //IDamageable
    public int uniqueId { get; protected set; }
    /// <summary>
    /// Composed in Reset from the runtime type name and the id.
    /// </summary>
    public string uniqueIdString { get; protected set; }
    public Transform targetTransform { get { return transform; } }
    /// <summary>
    /// Overrides can exclude an actor from targeting; the default accepts all.
    /// </summary>
    public virtual bool CanBeTargeted() { return true; } 

    public bool IsDead()
    {
        return !IsAlive();
    }
    /// <summary>
    /// The null check uses Unity's overloaded equality, so a destroyed object counts as not alive;
    /// alive also requires living stats and an active GameObject.
    /// </summary>
    public virtual bool IsAlive()
    {
        if (gameObject == null)
        {
            return false;
        }

        if (mCurStats == null)
        {
            return false;
        }

        return mCurStats.IsAlive() && gameObject.activeSelf;
    }

    /// <summary>
    /// Overrides returning false keep the health bar hidden.
    /// </summary>
    public virtual bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Refreshes both bars from the actor's current state.
    /// </summary>
    public void SetBars(bool isVisible)
    {
        if (healthbar != null)
        {
            UpdateHealthBarVisibilityAndValue();
            UpdateArmorBarVisibilityAndValue();
        }
    }

    /// <summary>
    /// Creates a bar when none is assigned, otherwise sets up the assigned one, then applies
    /// default colors before the InitHealthbar hook so overrides can replace them.
    /// </summary>
    public void EnsureBarsExist()
    {
        if (mHealthbarInitialized)
        {
            return;
        }

        if (healthbar == null)
        {
            healthbar = Progressbar.CreateProgressbar(this, "Healthbar");
        }
        else if (!mHealthbarInitialized)
        {
            Progressbar.InitializeProgressBar(healthbar, this, "Healthbar");
        }

        healthbar.SetColors(MatchColors.HealthbarForeground, MatchColors.HealthbarBackground); //Color is overriden for pulsars in InitHealthBar();
        InitHealthbar();
        healthbar.Reset(true);
        SetBaseStat(ActorStatType.MaxHp, curHp); //parent types that use the healthbar, resets the healthbar width, so do it here again
        // Starts hidden; later hp or buff updates decide visibility.
        healthbar.Set(false, 0.0f); //turns it off for starters

        mHealthbarInitialized = true;
    }

    /// <summary>
    /// Returns true only when hp actually dropped; dead actors and damage reduced to zero or less
    /// leave hp, label and event untouched.
    /// </summary>
    public virtual bool TakeDamage(float damage)
    {
        if (!IsAlive())
        {
            return false;
        }

        if (armor > 0.0f)
        {
            // Example: damage 40 with an armor fraction of 0.25 becomes 30; the clamp keeps the
            // result between 0 and the original damage.
            damage = Mathf.Clamp(damage - (damage * armorAsPercent), 0.0f, damage);
        }
        if (damage > 0.0f)
        {
            ModifyHp(-damage);
            // The label shows the rounded negative value, e.g. 30 damage shows -30.
            Singleton<Match>.Instance.DisplayDamageLabel(transform, (int) System.Math.Round(-damage));
            if (OnTakeDamage != null)
            {
                OnTakeDamage(this);
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Called by EnsureBarsExist after the default colors are set and before the bar is reset.
    /// </summary>
    public virtual void InitHealthbar()
    {

    }
}
