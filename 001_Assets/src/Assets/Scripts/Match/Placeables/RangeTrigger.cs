using UnityEngine;

// An EdcArray's range sphere (its trigger collider, radius set by the array): keeps the array's inRange list of Navitas and portals.
public class RangeTrigger : MonoBehaviour
{
    EdcArray mOwner;

    public void Initialize(EdcArray owner)
    {
        mOwner = owner;
    }

    MatchActor Enemy(Collider other)
    {
        MatchActor actor = other.GetComponent<MatchActor>();
        return mOwner != null && (actor is Navita || actor is NavitaPortal) ? actor : null;
    }

    void OnTriggerEnter(Collider other)
    {
        MatchActor actor = Enemy(other);
        if (actor != null && !mOwner.inRange.Contains(actor))
        {
            mOwner.inRange.Add(actor);
            mOwner.StartInvoke(0f);
        }
    }

    void OnTriggerExit(Collider other)
    {
        MatchActor actor = Enemy(other);
        if (actor != null)
        {
            mOwner.inRange.Remove(actor);
        }
    }
}
