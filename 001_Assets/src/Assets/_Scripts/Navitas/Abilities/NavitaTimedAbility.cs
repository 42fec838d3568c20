/*
 * Timer base for repeating abilities. Update advances the timer while the navita isn't stunned;
 * once the timer reaches mAbilityDelay and the navita is visible, it calls TriggerAbility and
 * restarts from 0.
 */
using UnityEngine;

public abstract class NavitaTimedAbility : NavitaAbility
{
    protected float mAbilityDelay;
    protected float mTimeSinceLastActivation;

    protected override void SetData(DefNavita navitaDef)
    {
        base.SetData(navitaDef);
        mTimeSinceLastActivation = Random.Range(0f, mAbilityDelay*0.75f);
    }

    void Update()
    {
        if (!mNavita.stunned)
        {
            if (mTimeSinceLastActivation < mAbilityDelay)
            {
                mTimeSinceLastActivation += Time.deltaTime;
            }
            else if (mNavita.IsVisible())
            {
                TriggerAbility();
                mTimeSinceLastActivation = 0;
            }
        }
    }

    protected virtual void TriggerAbility()
    {
        Debug.LogError("NavitaTimedAbility.TriggerAbility called for {0}, please override TriggerAbility in the child class you created", GetType().Name);
    }
}
