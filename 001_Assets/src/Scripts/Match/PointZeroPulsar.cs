/*
 * The core pulsar regenerates HP, reports every HP change through Match.TriggerPlayerHpModified,
 * and ends the match when it dies. On placement, disable and repair events it recomputes which
 * pooled pulsars are powered, then redraws power lines between powered touching pairs. Line
 * objects are pooled and reused: clearing zeroes their points, and the index restarts so redraws
 * overwrite lines in order. A separate fixed set of lines previews connections to touching
 * pulsars.
 */
using UnityEngine;
using System.Collections.Generic;
using Vectrosity;
using DarkTonic.MasterAudio;

public class PointZeroPulsar : Pulsar
{
    /// <summary>
    /// Number of preview lines created in Awake; touching colliders past this count get no line.
    /// </summary>
    public const int MAX_TOUCHING_PULSARS = 5;
    private float hpRegenRate = 5f;
    public float updateInterval = .2f;
    private float mLastRegen = 0f;

    public Transform lineParent = null;
    public List<VectorLine> powerVectorLines;
    /// <summary>
    /// Next power line to reuse; lines at or past it hold zeroed points after a clear.
    /// </summary>
    private int powerVectorLineIndex = 0;
    public Material powerLineRendererMaterial = null;
    public List<VectorLine> touchingPulsarVectorLines = null;
    public int pulsarsInChain = 0;
    public float POWER_LINE_THICKNESS = 4f;

    /// <summary>
    /// Each flag lets its threshold sound play once per match, until Reset clears it.
    /// </summary>
    private bool mHalfHealthSoundPlayed = false;
    private bool mTwentyFivePercentHealthSoundPlayed = false;

    public bool invincible = false;

    void Awake() 
    {
        powerVectorLines = new List<VectorLine>();
        touchingPulsarVectorLines = new List<VectorLine>();
        SetupTouchingPulsarVectorLines();
        VectorLine.canvas3D.gameObject.layer = MatchLayers.edcArray;
        VectorLine.canvas3D.sortingLayerID = MatchLayers.edcArray;
    }
    
    /// <summary>
    /// Runs on OnMatchStarted. The core is marked placed and powered because the chain is powered
    /// from it. Max HP is the default times (1 + override), so a default of 1000 with an override
    /// of 0.5 gives 1500. ModifyHp(0) only pushes the current HP out to listeners.
    /// </summary>
    public override void Reset() 
    {
        base.Reset();
        
        ClearTouchingPulsarVectorLines();
        ClearPowerVectorLines();
        DrawConnections();
        invincible = false;
        placed = true;
        isPowered = true;
        SetPoweredVisual();
        InitializeMaxHp(Singleton<DefDataManager>.Instance.matchConstants.PointZeroPulsarDefaultMaxHP * (1 + Singleton<MatchManager>.Instance.pointZeroPulsarHealthOverride));
        SetBaseStat(ActorStatType.Armor, Singleton<DefDataManager>.Instance.matchConstants.PointZeroPulsarDefaultArmor + Singleton<MatchManager>.Instance.pointZeroPulsarArmorOverride);
        SetBars(false);
        UpdatePulsarVisual();
        ModifyHp(0f);
        actorAnimator.SetBool("Dead", false);
        SelectGrids(false);
        mHalfHealthSoundPlayed = false;
        mTwentyFivePercentHealthSoundPlayed = false;
    }

   
    void Update()
    {
        if (Singleton<Match>.HasPrivateInstance() && Singleton<Match>.Instance.matchRunning && IsAlive() && curHp < maxHp)
        {
            mLastRegen += Time.deltaTime;
            if (mLastRegen >= updateInterval)
            {
                // Regen scales with how far max HP exceeds the default. With max 1500 and default
                // 1000 the factor is 1.5, so each 0.2 s tick heals 5·0.2·1.5 = 1.5 HP. The timer
                // resets to 0, so time past the interval is dropped.
                float percentCoreHpGrowth = (maxHp / Singleton<DefDataManager>.Instance.matchConstants.PointZeroPulsarDefaultMaxHP);
                ModifyHp(hpRegenRate * updateInterval * percentCoreHpGrowth);
                mLastRegen = 0f;
            }
        }
    }
    
    public override bool TakeDamage(float damage)
    {
        // Damage is ignored, and false returned, while invincible or outside a running match.
        if (invincible || !Match.MatchRunning())
        {
            return false;
        }
        
        if (!base.TakeDamage(damage))
        {
            return false;
        }

        // The damage is truncated for reporting, so 12.7 is sent as -12.
        TriggerHpModified((int)(-damage));

        if(!mHalfHealthSoundPlayed && PercentHealth() <= .5f)
        {
            mHalfHealthSoundPlayed = true;
            MasterAudio.PlaySound3DAtVector3("pzp_half_health", transform.position);
        }

        if(!mTwentyFivePercentHealthSoundPlayed && PercentHealth() <= .25f)
        {
            mTwentyFivePercentHealthSoundPlayed = true;
            MasterAudio.PlaySound3DAtVector3("pzp_half_health", transform.position);
        }

        // On death the chain is recomputed, the camera moves to the core, and the match ends as a
        // loss.
        if (!IsAlive())
        {
            actorAnimator.SetBool("Dead", true);
            CheckAndPowerUpPulsars();
            transform.MoveCameraToTransform(.7f);
            Match.TriggerMatchEnded(false);
            SetAliveVisual();
            MasterAudio.PlaySound3DAtVector3("pzp_destroyed", transform.position);
        }
        
        return true;
    }

    public override void ModifyHp(float delta)
    {
        base.ModifyHp(delta);
        // Every change is reported, including regen ticks, and the int cast truncates them, so a
        // 1.5 heal is reported as 1.
        TriggerHpModified((int)delta);
    }

    /// <summary>
    /// The OnEnable subscriptions are mirrored in OnDisable, so a disabled core no longer reacts to
    /// pulsar events or match starts.
    /// </summary>
    void OnEnable()
    {
        EventManager.OnPulsarPlaced += CheckAndPowerUpPulsars;
        EventManager.OnPulsarDisabled += CheckAndPowerUpPulsars;
        EventManager.OnPulsarRepaired += CheckAndPowerUpPulsars;
        Match.OnMatchStarted += Reset;
    }

    void OnDisable()
    {
        EventManager.OnPulsarPlaced -= CheckAndPowerUpPulsars;
        EventManager.OnPulsarDisabled -= CheckAndPowerUpPulsars;
        EventManager.OnPulsarRepaired -= CheckAndPowerUpPulsars;
        Match.OnMatchStarted -= Reset;
    }

    private void TriggerHpModified(int delta)
    {
        Match.TriggerPlayerHpModified(delta, (int)curHp, (int)maxHp);
    }
    
    public override void GiveInfiniteHp(float infinity)
    {
        base.GiveInfiniteHp(infinity);
        TriggerHpModified((int)infinity);
    }
    
    /// <summary>
    /// Every pooled pulsar is first reset to unpowered and unvisited, with its previous state kept
    /// in lastIsPowered. PowerUp then runs from the core with pulsarsInChain set to zero. This
    /// order matters: skipping the reset would leave pulsars cut off from the chain still powered.
    /// The resulting count is recorded as a stat if it is a new maximum, then lines are redrawn and
    /// the tutorial is checked.
    /// </summary>
    public void CheckAndPowerUpPulsars()
    {
        List<Pulsar> pulsars = PoolManager.PulsarPool;
        Pulsar pulsar = null;

        for (int i = 0; i < pulsars.Count; i++)
        {
            pulsar = pulsars[i];
            pulsar.lastIsPowered = pulsar.isPowered;
            pulsar.isPowered = false;
            pulsar.isVisited = false;
            pulsar.UpdatePulsarVisual();
        }
        
        pulsarsInChain = 0;
        PowerUp();

        Singleton<PlayerDataManager>.Instance.ModifyStatIfLarger(GameStatType.MAX_PULSARS_CHAINED_TOGETHER, pulsarsInChain);

        DrawConnections();
        TutorialCheckForUnpowered();
    }

    void TutorialCheckForUnpowered()
    {
        // Runs only while the broken-chain tutorial flag is unset and the match def id is above 1.
        // Any unpowered pooled pulsar starts the tutorial; otherwise, including with an empty
        // pool, the chain-fixed event fires.
        if(!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_FIX_BROKEN_CHAIN_COMPLETE)
            && Singleton<Match>.Instance.currentMatchDef.defId > 1)
        {
            bool complete = true;
            List<Pulsar> pulsars = PoolManager.PulsarPool;
            Pulsar pulsar = null;

            for (int i = 0; i < pulsars.Count; i++)
            {
                pulsar = pulsars[i];
                if (!pulsar.isPowered)
                {
                    complete = false;
                }
            }
            if(!complete)
            {
                Singleton<TutorialManager>.Instance.StartTutorial(TutorialConstants.TUTORIAL_FIX_BROKEN_CHAIN);
            }
            else
            {
                TutorialManager.TriggerOnTutorialChainFixed();
            }
        }
    }

    public void ClearTouchingPulsarVectorLines()
    {
        foreach (VectorLine touchingPulsarLine in touchingPulsarVectorLines)
        {
            for(int i = 0; i < touchingPulsarLine.points3.Count; i++)
            {
                // Points are zeroed rather than the lines removed, so the lines stay allocated for
                // reuse.
                touchingPulsarLine.points3[i] = Vector3.zero;
            }
        }
    }
    
    public void ClearPowerVectorLines()
    {
        powerVectorLineIndex = 0;
        
        foreach (VectorLine powerLine in powerVectorLines)
        {
            for (int i = 0; i < powerLine.points3.Count; i++)
            {
                powerLine.points3[i] = Vector3.zero;
            }
        }
    }
    
    public VectorLine DrawPowerVectorLine(Vector3 pos1, Vector3 pos2)
    {
        Vector3[] powerLinePoints = new Vector3[] { pos1, pos2 };
        
        // A new line is added only when every pooled line is in use; otherwise the line at the
        // index gets the new endpoints. The returned line is the one just drawn.
        if (powerVectorLineIndex >= powerVectorLines.Count)
        {
            powerVectorLines.Add(new VectorLine("Line", powerLinePoints, powerLineRendererMaterial, POWER_LINE_THICKNESS));
        }
        else
        {
            powerVectorLines[powerVectorLineIndex].points3.Clear();
            powerVectorLines[powerVectorLineIndex].points3.AddRange(powerLinePoints);
        }
        
        powerVectorLines[powerVectorLineIndex].Draw3DAuto();
        powerVectorLineIndex++;
        return powerVectorLines[powerVectorLineIndex - 1];
    }
    
    private void DrawConnections()
    {
        List<int> powerLineSet = new List<int>();
        ClearPowerVectorLines();
        Collider touchingPulsar = null;
        Pulsar pulsar = null;
        List<Pulsar> pulsars = PoolManager.PulsarPool;
        int combinedUniqueId;
        
        for (int i = 0; i < pulsars.Count; i++)
        {
            pulsar = pulsars[i];
            
            for (int j = 0; j < pulsar.touchingPulsars.Count; j++)
            {
                touchingPulsar = pulsar.touchingPulsars[j];

                if (touchingPulsar != null)
                {
                    Pulsar touchingPulsarPulsar = touchingPulsar.GetComponent<Pulsar>();

                    // Finds mapping from both pulsars
                    if (pulsar.uniqueId > touchingPulsarPulsar.uniqueId)
                    {
                        combinedUniqueId = pulsar.uniqueId * 1000 + touchingPulsarPulsar.uniqueId;
                    }
                    else
                    {
                        combinedUniqueId = touchingPulsarPulsar.uniqueId * 1000 + pulsar.uniqueId;
                    }
                    
                    // Lines are drawn only between pulsars that are both powered.
                    if (pulsar.isPowered && touchingPulsarPulsar.isPowered && !powerLineSet.Contains(combinedUniqueId))
                    {
                        DrawPowerVectorLine(touchingPulsar.transform.position, pulsar.transform.position);
                        powerLineSet.Add(combinedUniqueId);
                    }
                }
            }
        }
    }
    
    private void SetupTouchingPulsarVectorLines() 
    {
        for(int i = 0; i < MAX_TOUCHING_PULSARS; i++)
        {
            Vector3[] positions = new Vector3[] {Vector3.zero, Vector3.zero};
            touchingPulsarVectorLines.Add(new VectorLine("Line", positions, powerLineRendererMaterial, POWER_LINE_THICKNESS));
            touchingPulsarVectorLines[i].Draw3DAuto();
        }
    }
    
    public void SetTouchingPulsarVectorLinePositions(Vector3 position, List<Collider> touchingPulsars = null)
    {
        VectorLine touchingPulsarLine = null;
        
        // All preview lines are zeroed first, so a null or shorter list hides leftover lines from
        // the previous call.
        for(int i = 0; i < touchingPulsarVectorLines.Count; i++)
        {
            touchingPulsarLine = touchingPulsarVectorLines[i];
            for(int j = 0; j < touchingPulsarLine.points3.Count; j++)
            {
                touchingPulsarLine.points3[j] = Vector3.zero;
            }
        }
        
        if(touchingPulsars != null)
        {
            int currentIndex = 0;
            Collider touchingPulsar = null;
            for(int i = 0; i < touchingPulsars.Count; i++)
            {
                touchingPulsar = touchingPulsars[i];
                
                // Only the first MAX_TOUCHING_PULSARS colliders get lines; with 7 touching
                // colliders, the last 2 are skipped.
                if(currentIndex < touchingPulsarVectorLines.Count)
                {
                    touchingPulsarVectorLines[currentIndex].points3[0] = position;
                    touchingPulsarVectorLines[currentIndex].points3[1] = touchingPulsar.transform.position;
                    currentIndex++;
                }   
            }
        }   
    }

    /// <summary>
    /// For the core only the outer ring's colour changes, following selection; the base
    /// implementation is not called.
    /// </summary>
    public override void UpdatePulsarVisual()
    {
        if(isSelected)
        {
            pulsarOuterRing.GetComponent<Renderer>().material.color = MatchColors.PulsarOuterRingSelected;
        }
        else
        {
            pulsarOuterRing.GetComponent<Renderer>().material.color = MatchColors.PulsarOuterRing;
        }
    }

    /// <summary>
    /// Hides both line sets by zeroing their points; the line objects themselves are kept.
    /// </summary>
    public void CleanUp()
    {
        ClearTouchingPulsarVectorLines();
        ClearPowerVectorLines();
    }
}
