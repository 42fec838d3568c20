/*
 * Attacks by resetting the shot timer, storing the target and triggering the fire animation; the
 * projectile is launched when the animation notifier raises OnBlockaderFire.
 */
using DarkTonic.MasterAudio;
using Anima2D;
using UnityEngine;

public class BlockaderRangeTrigger : NavitaRangeTrigger
{
    protected override void Attack(MatchActor target)
    {
        mTimeSinceLastShot = 0;
        mCurrentTarget = target;

        BlockaderBurst();
    }

    private void BlockaderBurst()
    {
        mNavita.actorAnimator.SetTrigger(NavitaAnimationNames.Fire);
        // Clearing before subscribing leaves FireProjectile as the only handler, so repeated
        // attacks never stack extra projectile launches per event.
        mNavita.animationNotifier.OnBlockaderFire = null;
        mNavita.animationNotifier.OnBlockaderFire += FireProjectile;
    }

    public override void OnDespawn()
    {
        base.OnDespawn();
        StopAllCoroutines();
    }
}
