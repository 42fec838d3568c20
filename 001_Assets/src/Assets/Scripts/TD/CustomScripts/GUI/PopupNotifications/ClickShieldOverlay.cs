/*
 * Component for a click-shield overlay with an empty dismiss handler.
 */
using UnityEngine;

public class ClickShieldOverlay : MonoBehaviour {

    private void DismissNotification() {
        
    }
}
