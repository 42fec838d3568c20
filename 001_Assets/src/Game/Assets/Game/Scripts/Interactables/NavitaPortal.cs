/*
 * Drives an enemy portal actor that stays hidden and untargetable until Show reveals it and until
 * Hide conceals it again; mInPulsarRadius gates IsVisible and CanBeTargeted. SetData derives
 * health from match constants, the percentage override and the wave strength, and armor from the
 * default plus an override. TakeDamage handles tutorials, stats, the injured animation and
 * low-health music. On death it grants rewards and picks the next music state from the surviving
 * portals. Update regenerates health after a quiet delay. Focus changes and reveals make every
 * pooled EdcArray re-check for portals.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

public class NavitaPortal : MatchActor
{
    [HideInInspector]
    public Path path;
    [HideInInspector]
    public WaveManager waveManager;

    [HideInInspector]
    public float navitaPortalHealthOverride;
    [HideInInspector]
    public int navitaPortalArmorOverride;

    public GameObject particleSystemRoot;
    public GameObject rendererGameObject;

    /// <summary>
    /// Seconds between regeneration ticks; each tick adds hpRegenRate * updateInterval.
    /// </summary>
    public float updateInterval = 0.5f;
    public int aeReward = 50;

    public float hpRegenRate;
    public float hpRegenDelay;

    public float radius { get; private set; }

    bool mInPulsarRadius;

    /// <summary>
    /// Remembered so that Show can restore the indicator the way SetTargetableIndicator last asked
    /// for it.
    /// </summary>
    bool mShowInRangeIndicator;

    Renderer mTargetableIndicatorRenderer;

    float mLastRegen;
    /// <summary>
    /// Seconds since the last damage, compared against hpRegenDelay before regeneration may start.
    /// </summary>
    float mLastHit;

    bool mDiscovered;
    bool mPlayedLowHealthSoundEffect;
	bool mShowSoundPlayed;

	public bool focused;
    public GameObject focusedIndicator;

    [HideInInspector]
    public bool displayWavesInEditor = true;
    [HideInInspector]
    public bool displayRoutesInEditor = true;

	public bool discovered { get { return mDiscovered; } }

    public override void AddAllowableStatTypes()
    {
        base.AddAllowableStatTypes();

		AddAllowedStatType(NavitaPortalStatType.CurHp);
		AddAllowedStatType(NavitaPortalStatType.MaxHp);
		AddAllowedStatType(NavitaPortalStatType.Armor);
    }

	public void ToggleFocused()
	{
        // A dead portal cannot be focused, so the focus state is cleared rather than toggled.
        if (IsDead())
        {
            focused = false;
            focusedIndicator.SetActive(false);
            return;
        }

        focused = !focused;

        focusedIndicator.SetActive(focused);

        // Every array in the pool re-checks, so a focus change takes effect at once.
        EdcArray edc = null;
        var pool = PoolManager.EdcArrayPool;
        for (int i = 0; i < pool.Count; i++)
        {
            edc = pool[i];
            edc.CheckForNavitaPortal();
        }

        if (focused)
        {
            TutorialManager.TriggerOnTutorialPortalFocused();
            MasterAudio.PlaySound3DAndForget("ui_target_portal", Singleton<AudioListenerMover>.Instance.gameObject.transform);
        }
        else
        {
            MasterAudio.PlaySound3DAndForget("ui_deselect_portal", Singleton<AudioListenerMover>.Instance.gameObject.transform);
        }
	}

	public override void LocateObjects()
	{
		base.LocateObjects();

        var targetableIndicator = GetComponentInChildren<TargetableIndicator>();
        if (targetableIndicator != null)
        {
            mTargetableIndicatorRenderer = targetableIndicator.GetComponent<Renderer>();
        }
	}

    public override bool IsVisible()
    {
        return mInPulsarRadius;
    }

    public override void Initialize()
	{
		base.Initialize();

		// Portals start hidden until a pulsar reveals them.
		Hide();
        if (path == null)
        {
            path = gameObject.AddComponent<Path>();
        }

        path.CalculateRoutes();

        // Returning here leaves radius unset at 0.
        if (path.Root == null || path.Routes.Count == 0)
        {
            Debug.LogError("Attempted to Initialize PortalManager {0} but path has no path routes.", name);
            return;
        }

        // Half the collider's world width on x; a 6-unit-wide collider gives radius 3.
        radius = transform.GetComponent<Collider>().bounds.size.x / 2f;
	}

	public override void SetData()
	{
		base.SetData();

		// The override is a percentage bonus: default 1000, override 50 and strength 1.2 give 1000
		// * 1.5 * 1.2 = 1800.
		InitializeMaxHp(Singleton<DefDataManager>.Instance.matchConstants.NavitaPortalDefaultMaxHP *
            (1 + (navitaPortalHealthOverride / 100f)) * WaveManager.strengthMultiplier);
		SetBaseStat(ActorStatType.Armor, Singleton<DefDataManager>.Instance.matchConstants.NavitaPortalDefaultArmor + navitaPortalArmorOverride);
	}

    public override void Reset()
    {
        base.Reset();
        GiveFullHealthAndResetBars();
        mLastHit = 0f;
        focused = false;
        mDiscovered = false;
        mPlayedLowHealthSoundEffect = false;

        actorAnimator.SetBool("Injured", false);

        // Assumes LocateObjects found a TargetableIndicator child.
        mTargetableIndicatorRenderer.enabled = false;
        ManualRecalculate();
    }

    public override bool CanBeTargeted()
    {
        return mInPulsarRadius;
    }

    public override void InitHealthbar()
	{
		base.InitHealthbar();
        healthbar.SetOffset(true);
	}

	public override bool TakeDamage(float damage)
	{
        // Returning false outside a running match tells callers the hit did not land.
        if (!Match.MatchRunning())
        {
            return false;
        }

		if (!base.TakeDamage(damage))
		{
			return false;
		}

        // Only when that tutorial flag is unset and the match defId is above 1.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_FOCUS_PORTAL_COMPLETE)
            && Singleton<Match>.Instance.currentMatchDef.defId > 1)
        {
            if (focused)
            {
                Singleton<TutorialManager>.Instance.ShowPreCompletionMessage(TutorialConstants.TUTORIAL_FOCUS_PORTAL);
            }
            else
            {
                Singleton<TutorialManager>.Instance.StartTutorial(TutorialConstants.TUTORIAL_FOCUS_PORTAL);
            }
        }

        // Plays once: the flag set after the narrative block stops it from showing again.
        if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_NAVITA_PORTAL_DAMAGE_COMPLETE) && !Singleton<TutorialManager>.Instance.TutorialRunning())
        {
            NarrativeManager.ShowBlock("TUTORIAL_PORTAL", NarrativeDismissType.Timed);
            Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.TUTORIAL_NAVITA_PORTAL_DAMAGE_COMPLETE);
        }

        // Damage is truncated to an int for the stat, so 7.9 counts as 7.
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.DAMAGE_DEALT, (int)damage);

        // A hit restarts the regeneration delay.
        mLastHit = 0f;
        mLastRegen = hpRegenRate;

        if (PercentHealth() < 0.5f)
        {
            actorAnimator.SetBool("Injured", true);
        }
        else
        {
            actorAnimator.SetBool("Injured", false);
        }

        // Bars are hidden at full health and shown otherwise.
        if (IsFullHp())
        {
            SetBars(false);
        }
        else
        {
            SetBars(true);
        }

		if (IsDead())
        {
			actorAnimator.SetTrigger("Death");
			healthbar.gameObject.SetActive(false);
            focusedIndicator.SetActive(false);

			EventManager.TriggerShowReminderMessage(Localization.Get("NavitaPortalDestroyed"));
            // Energy, the label and the kill stat are granted only while the match runs.
            if (Match.Instance.matchRunning)
            {
                Match.Instance.ModifyAuricEnergy(aeReward);
                Match.Instance.DisplayRewardLabel(transform.position, aeReward);
                Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.PORTALS_KILLED, 1);
            }
            EventManager.TriggerNavitaBaseDetroyed();

			if (!Match.Instance.matchRunning)
			{
				TransformExtensions.MoveCameraToTransform(transform);
			}

			MasterAudio.PlaySound3DAndForget("portal_death", transform);

            // determine what state to switch game music into.
            var newMusicToSet = MatchMusicType.NotSet;
            // Keeps the highest state among the other living portals, relying on the enum order
            // NotSet < Normal < PortalDiscover < PortalLowHp that the comparisons use. An
            // undiscovered portal plus a discovered one at 40% gives PortalLowHp. If no other
            // portal lives, the value stays NotSet and the music is left unchanged.
            foreach (var p in Singleton<MatchManager>.Instance.Portals)
            {
                if (p == this)
                {
                    continue;
                }

                if (p.IsDead())
                {
                    continue;
                }

                // still a portal alive. check to see if it's hit 50% or discovered.
                if (p.discovered && p.healthAsIntPercent <= 50 && newMusicToSet < MatchMusicType.PortalLowHp)
                {
                    newMusicToSet = MatchMusicType.PortalLowHp;
                }
                else if (p.discovered && newMusicToSet < MatchMusicType.PortalDiscover)
                {
                    newMusicToSet = MatchMusicType.PortalDiscover;
                }
                else if (newMusicToSet < MatchMusicType.Normal)
                {
                    newMusicToSet = MatchMusicType.Normal;
                }
            }

            if (newMusicToSet != MatchMusicType.NotSet)
            {
                Match.Instance.HandleMusicEvent(newMusicToSet);
            }
		}
        else
        {
            // The low-health sound plays once until Reset clears mPlayedLowHealthSoundEffect.
            if (PercentHealth() <= 0.5f)
            {
                Match.Instance.HandleMusicEvent(MatchMusicType.PortalLowHp, false);
                if (!mPlayedLowHealthSoundEffect)
                {
                    mPlayedLowHealthSoundEffect = true;
                    SoundEffect.Play("portal_fifty_percent_health");
                }
            }
        }

		return true;
	}

    void Update()
    {
        if (!Match.Instance.matchRunning)
        {
            return;
        }

        // Regeneration needs a positive delay, a live portal and missing health. With delay 3,
        // interval 0.5 and rate 4, the portal gains 2 HP every 0.5 s once it has gone 3 s unhit.
        if (hpRegenDelay > 0 && IsAlive() && curHp < maxHp)
        {
            if (mLastHit >= hpRegenDelay)
            {
                mLastRegen += Time.deltaTime;
                if (mLastRegen >= updateInterval)
                {
                    ModifyHp(hpRegenRate * updateInterval);
                    mLastRegen = 0f;
                }
            }
            else
            {
                mLastHit += Time.deltaTime;
            }
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            // Pressing K deals curHp + 1 through the normal damage path.
            TakeDamage(curHp + 1);
        }
    }

    public void Show()
    {
        // Show does nothing while the portal is already revealed.
        if (mInPulsarRadius)
        {
            return;
        }

        // The reveal sound plays once per component, since Reset does not clear mShowSoundPlayed,
        // and never in the match with defId 1.
        if (!mShowSoundPlayed && Singleton<Match>.Instance.currentMatchDef != null && Singleton<Match>.Instance.currentMatchDef.defId != 1)
        {
            mShowSoundPlayed = true;
            MasterAudio.PlaySound3DAndForget("portal_reveal", Singleton<AudioListenerMover>.Instance.gameObject.transform);
        }

        Match.Instance.HandleMusicEvent(MatchMusicType.PortalDiscover, false);

        // Other portals read discovered when picking music on a portal's death.
        mDiscovered = true;
        if (PercentHealth() < 0.5f)
        {
            actorAnimator.SetBool("Injured", true);
        }
        else
        {
            actorAnimator.SetBool("Injured", false);
        }

        focusedIndicator.SetActive(focused);

        particleSystemRoot.SetActive(true);

		mInPulsarRadius = true;

        SetBars(true);

        // The renderer is null when LocateObjects found no TargetableIndicator child.
        if (mTargetableIndicatorRenderer)
        {
            mTargetableIndicatorRenderer.enabled = mShowInRangeIndicator;
        }

        rendererGameObject.SetActive(true);

        var pool = PoolManager.EdcArrayPool;
        for (int i = 0; i < pool.Count; i++)
        {
            pool[i].CheckForNavitaPortal();
        }
	}

	public void Hide()
	{
        particleSystemRoot.SetActive(false);

		mInPulsarRadius = false;
        SetBars(false);

        focusedIndicator.SetActive(false);

        if (mTargetableIndicatorRenderer)
        {
            mTargetableIndicatorRenderer.enabled = false;
        }

        rendererGameObject.SetActive(false);
	}

    public void SetTargetableIndicator(bool targetable)
    {
        mShowInRangeIndicator = targetable;
        // The indicator shows only when wanted and revealed; Show reapplies the wanted value
        // later.
        mTargetableIndicatorRenderer.enabled = mShowInRangeIndicator && mInPulsarRadius;
    }

    public void EnsureWaveManager()
    {
        if (waveManager == null)
        {
            waveManager = gameObject.AddComponent<WaveManager>();
        }

        // The back-reference is set even when the WaveManager was already assigned.
        waveManager.ownerPortal = this;
    }
}
