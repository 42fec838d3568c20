/*
 * On Start, each propbox registers with PropboxManager so it can be cleared later, and hides any
 * "References" child.
 */
using UnityEngine;

public class Propbox : MonoBehaviour
{
    void Start ()
    {
        PropboxManager.Instance.currentPropboxes.Add(this);
        Transform references = transform.FindChild("References");

        if(references != null)
            references.gameObject.SetActive(false);
    }
}
