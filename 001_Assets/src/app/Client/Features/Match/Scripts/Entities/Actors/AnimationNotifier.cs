using System;
using UnityEngine;

// Receives a Navita's animation events and passes each once to whoever waits for it.
public class AnimationNotifier : MonoBehaviour
{
    public Action OnFireEvent;
    public Action OnFireEvent2;
    public Action OnBlockaderFire;
    public Action OnDeathEvent;
    public Action OnProliferateFinished;

    public void FireEvent() { Raise(ref OnFireEvent); }
    public void FireEvent2() { Raise(ref OnFireEvent2); }
    public void BlockaderFire() { Raise(ref OnBlockaderFire); }
    public void DeathEvent() { Raise(ref OnDeathEvent); }
    public void ProliferateFinished() { Raise(ref OnProliferateFinished); }

    static void Raise(ref Action handlers)
    {
        Action current = handlers;
        handlers = null;
        if (current != null) current();
    }

    void OnEnable()
    {
        Animator.onTrigger += TriggerSet;
    }

    void OnDisable()
    {
        Animator.onTrigger -= TriggerSet;
        CancelInvoke();
        OnFireEvent = OnFireEvent2 = OnBlockaderFire = OnDeathEvent = OnProliferateFinished = null;
    }

    // Raises the events of the animation clips: a trigger set on this Navita's Animator calls its receivers a fixed time later.
    void TriggerSet(Animator animator, string trigger)
    {
        if (animator.GetComponentInParent<AnimationNotifier>() != this) return;
        switch (trigger)
        {
            case "Fire": Invoke("FireEvent", 0.5f); Invoke("BlockaderFire", 0.5f); Invoke("ProliferateFinished", 1f); break;
            case "Fire2": case "Blink": Invoke("FireEvent2", 0.5f); break;
            case "Dead": Invoke("DeathEvent", 1f); break;
        }
    }
}
