/*
 * Replaces the loaded set of propbox scenes. SetPropbox destroys every registered Propbox and then
 * additively loads the scenes named after the operation and mission numbers, whose Propbox objects
 * add themselves back into currentPropboxes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropboxManager : Singleton<PropboxManager>
{
    public List<Propbox> currentPropboxes = new List<Propbox>();

    public void SetPropbox(int operationNumber, int missionNumber)
    {       
        ClearPropbox();

        // For example, SetPropbox(2, 5) loads "operation2" and "mission5", and any scene that
        // cannot be loaded is skipped.
        if(Application.CanStreamedLevelBeLoaded("operation" + operationNumber))
            Application.LoadLevelAdditive("operation" + operationNumber);

        if(Application.CanStreamedLevelBeLoaded("mission" + missionNumber))
            Application.LoadLevelAdditive("mission" + missionNumber);
    }
    
    public void ClearPropbox()
    {
        if(currentPropboxes.Count > 0)
        {
            for (int i = 0; i < currentPropboxes.Count; i++)
            {
                DestroyImmediate(currentPropboxes[i].gameObject);
            }
            
            currentPropboxes.Clear();
        }
    }
}
