/*
 * Heals the single most damaged pulsar within range, considering the point-zero pulsar plus every
 * pooled pulsar. Range is measured to the edge of each pulsar's core collider. CheckRange simply
 * auto-attacks with the target chosen by GetTargets.
 */
using UnityEngine;
using System.Collections.Generic;

public class HealerEdcArray : EdcArray 
{
    private Vector3 mPosition;
    private List<Pulsar> mPulsarsInRange = new List<Pulsar>();
   
	public override void GetTargets()
    {
        mTargets.Clear();
        // Rebuilt on every call. The Contains check in CheckAndAddPulsarToTargetList stops the
        // core from being counted twice if it also appears in the pool.
        mPulsarsInRange.Clear();
        currentTarget = null;

        //pointZeroPulsar
        CheckAndAddPulsarToTargetList(Singleton<MatchManager>.Instance.PointZeroPulsar);

        //Pulsars
        List<Pulsar> pulsars = PoolManager.PulsarPool;
        for (int i = 0; i < pulsars.Count; i++)
        {
            CheckAndAddPulsarToTargetList(pulsars[i]);
        }

        if(mPulsarsInRange.Count > 0)
        {
            // Starts above the usual 0–1 health fraction, so the first damaged pulsar in range
            // becomes the candidate.
            float lowestPercentHealth = 2f;
            Pulsar pulsar = null;
            for (int i = 0; i < mPulsarsInRange.Count; i++)
            {
                pulsar = mPulsarsInRange[i];
                
                // Full-health pulsars are skipped, and on a tie the earlier pulsar stays chosen.
                // If every pulsar in range is full, mTargets stays empty.
                if(!pulsar.IsFullHp() && pulsar.PercentHealth() < lowestPercentHealth)
                {
                    lowestPercentHealth = pulsar.PercentHealth();
                    currentTarget = pulsar;
                }
            }

            if (currentTarget != null)
            {
                mTargets.Add(currentTarget);
            }
        }
    }
    
    private void CheckAndAddPulsarToTargetList(Pulsar pulsar)
    {
        if (pulsar != null && !mPulsarsInRange.Contains(pulsar))
        {
            float range = range1;
            // Subtracts the core radius so reaching the collider's edge is enough. For example,
            // with range 10, a centre distance of 11 and radius 2 give 9, which is in range.
            float dist = (MathHelpers.ClampYDistance(transform.position, pulsar.pulsarCoreCollider.transform.position) - pulsar.pulsarCoreCollider.radius);
            
            if (dist <= range)
            {
                mPulsarsInRange.Add(pulsar);
            }
        }
    }
    
    protected override void CheckRange()
    {
        AutoAttack();
    }
    
    protected override void CheckCrosshairTarget(Collider col)
    {
        // Expects the hit core collider to sit two levels below the Pulsar component in the
        // hierarchy.
        Pulsar pulsar = col.transform.parent.parent.GetComponent<Pulsar>();

        if (pulsar != null && Singleton<Match>.Instance.matchRunning)
        {
            GameObject crosshair = pulsar.transform.InstantiateAsChild(Singleton<MatchEffects>.Instance.targetableCrosshair);
            crosshair.GetComponentInChildren<MatchFollowSprite>().target = pulsar.transform;
            crosshairs.Add(crosshair);
        }
    }

    public override List<Collider> TargetSphereCast()
    {
        return new List<Collider>(Physics.OverlapSphere(transform.position, range1, MatchMasks.pulsarCore));
    }
}
