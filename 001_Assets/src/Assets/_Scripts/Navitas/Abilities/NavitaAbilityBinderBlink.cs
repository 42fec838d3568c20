/*
 * Binder timed ability that pauses the navita and plays the blink animation. At the animation's
 * second fire event it jumps the navita ahead along its route and, if configured, moves nearby
 * non-Binder navitas to the same route position.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class NavitaAbilityBinderBlink : NavitaTimedAbility
{
    protected override void SetData(DefNavita navitaDef)
    {
        base.SetData(navitaDef);
        // The cycle is cooldown plus charge duration, and the start offset is redrawn between 0
        // and a quarter of it. For example, 6 + 2 = 8 gives a start in 0..2, so the first blink
        // comes no sooner than 6 to 8 seconds.
        mAbilityDelay = (mNavita.BinderBlinkCooldown + mNavita.BinderBlinkChargeDuration);
        mTimeSinceLastActivation = Random.Range(0f, mAbilityDelay * 0.25f);
    }

    protected override void TriggerAbility()
    {
        // Delta below 1 means the navita hasn't reached the end of its route; at or past the end
        // nothing is paused or subscribed.
        if (mNavita.IsAlive() && mNavita.routeAnimator.Delta < 1)
        {
            mNavita.routeAnimator.Pause();
            mNavita.actorAnimator.SetTrigger(NavitaAnimationNames.Blink);
            mNavita.animationNotifier.OnFireEvent2 += Blink;
        }
    }

    void Blink()
    {
        if (mNavita.IsAlive() && mNavita.routeAnimator.Delta < 1)
        {
            mNavita.routeAnimator.Resume();
            mNavita.ShowBlinkAnimation();
            // If the count is fractional, the int cast truncates it (2.9 becomes 2). Zero or less
            // moves only this navita.
            if (mNavita.BinderBlinkNumberOfNavita > 0)
                BlinkNearbyNavita((int)mNavita.BinderBlinkNumberOfNavita, mNavita.BinderBlinkRadius);
            else
            {
                mNavita.SetVisible(false, false);
                mNavita.lerpPositions = false;
                mNavita.routeAnimator.Travel(mNavita.BinderBlinkTravelDistance);
                mNavita.lerpPositions = true;
            }
            mNavita.ShowBlinkAnimation();
            MasterAudio.PlaySound3DAtVector3(mNavita.navitaDef.soundNameAbility2, transform.position);
        }
    }

    void BlinkNearbyNavita(int numToBlink, float radius)
    {
        Collider[] overlapElements = Physics.OverlapSphere(transform.position, radius, MatchMasks.navita);

        mNavita.SetVisible(false, false);
        mNavita.lerpPositions = false;
        mNavita.routeAnimator.Travel(mNavita.BinderBlinkTravelDistance);
        mNavita.lerpPositions = true;

        // Counts the navitas moved. The check runs after every collider, so the loop stops as soon
        // as numToBlink have been moved.
        int blinkStack = 0;
        foreach (Collider element in overlapElements)
        {

            // Collider names serve as pool keys; colliders whose names aren't in NavitaPool are
            // skipped.
            if (PoolManager.NavitaPool.ContainsKey(element.name))
            {
                Navita toBlink = PoolManager.NavitaPool[element.name];

                if(mNavita != null)
                {
                    if (toBlink.uniqueId == mNavita.uniqueId)
                    {
                        continue;
                    }
                }


                // Dead navitas and other Binders stay put. The rest copy this Binder's route index
                // and delta, so they end up where it just travelled.
                if (toBlink.IsAlive() && toBlink.defId != (int)DefNavita.NavitaTypes.Binder)
                {
                    toBlink.SetVisible(false, false);
                    toBlink.routeAnimator.mRouteIndex = mNavita.routeAnimator.mRouteIndex;
                    toBlink.lerpPositions = false;
                    toBlink.routeAnimator.SetDelta(mNavita.routeAnimator.Delta);
                    toBlink.lerpPositions = true;
                    blinkStack++;
                }
            }

            if (blinkStack >= numToBlink)
            {
                break;
            }
        }
    }
}
