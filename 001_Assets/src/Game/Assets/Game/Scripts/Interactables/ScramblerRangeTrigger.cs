/*
 * Range trigger variant that fires each projectile from a random entry of shotPositions; otherwise
 * it behaves like NavitaRangeTrigger.FireProjectile.
 */
using UnityEngine;

public class ScramblerRangeTrigger : NavitaRangeTrigger
{
    public Transform[] shotPositions;

    protected override void FireProjectile()
    {
        if (mNavita.IsAlive())
        {
            // The integer Random.Range excludes its upper bound, so the index runs from 0 to
            // Length - 1 and the array must not be empty.
            int shotIndex = Random.Range(0, shotPositions.Length);

            Vector3 spawnPos = shotPositions[shotIndex].position;

            if (mCurrentTarget != null)
            {
                InstantiateProjectile(mCurrentTarget, spawnPos);

                if (Constants.SHOW_NAVITA_RANGE_INDICATORS)
                    mRangeRenderer.SetColors(MatchColors.ShotCharging, MatchColors.ShotCharging);
            }
        }
    }
}
