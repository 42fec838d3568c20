/*
 * Base for navita abilities. Initialize stores the owner, then runs LocateObjects, SetData and
 * SetupObjects in that order, and RankChanged reruns SetData with the owner's current def.
 */
using UnityEngine;

public abstract class NavitaAbility : MonoBehaviour
{
    protected Navita mNavita;
    
    public void Initialize(Navita owner, DefNavita navitaDef)
    {
        mNavita = owner;
        LocateObjects();
        SetData(navitaDef);
        SetupObjects();
    }

    protected virtual void LocateObjects()
    {
        
    }

    protected virtual void SetData(DefNavita navitaDef)
    {
        
    }

    protected virtual void SetupObjects()
    {
        enabled = true;
    }

    public void RankChanged()
    {
        SetData(mNavita.navitaDef);
    }
}
