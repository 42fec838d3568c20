/*
 * Button for an operation mission that pans the camera to the mission and can be shown as locked.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class OperationSelectButton : MonoBehaviour {
    public OperationsMission opMission;
    public tk2dTextMesh numberTextMesh;

    private void Clicked() {
        if (opMission != null) {
            opMission.transform.MoveCameraToTransform(.3f);
        }
    }


    /// <summary>
    /// Disabling the box collider stops clicks, and the first child sprite is greyed to 75 of 255.
    /// </summary>
    public void SetLockedSprite() {
        GetComponent<BoxCollider>().enabled = false;
        numberTextMesh.gameObject.SetActive(false);
        GetComponentInChildren<tk2dSprite>().SetColor(Helpers.Color255(75, 75, 75, 255));
    }
}
