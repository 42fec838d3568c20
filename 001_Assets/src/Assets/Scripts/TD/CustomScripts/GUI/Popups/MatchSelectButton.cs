/*
 * Screen-space button that tracks an operations match marker. It mirrors the match's colour,
 * visibility and mission label, and selects that match when clicked.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class MatchSelectButton : GuiButton {

    public OperationsMatch operationsMatch;
    public SpriteYoyoTweener yoyoTweener;

    public void UpdateUI() {
        sprite.color = operationsMatch.color;
        // The pulsing tween runs only for matches not yet completed.
        if (operationsMatch.isCompleted) {
            yoyoTweener.enabled = false;
        } else {
            yoyoTweener.enabled = true;
        }
        // Deactivating the object also runs OnDisable, which removes the click handler.
        gameObject.SetActive(operationsMatch.visible);
        // The label reads mission id, dash, sub-number; for example, 4 and 2 give "4-2".
        label.text = operationsMatch.matchDef.missionDef.defId + "-" + operationsMatch.matchDef.missionSubNumber;
    }

    private void OnEnable() {
        button.OnClick += SelectMatch;
    }

    private void OnDisable() {
        button.OnClick -= SelectMatch;
    }

    public void SetCamera(tk2dCamera camera) {
        mCamera = camera;
    }

    /// <summary>
    /// Follows the match marker each frame, then pins the local z to 15.
    /// </summary>
    void Update() {
        SetFollowPosition(this, operationsMatch.transform.position);
        transform.SetLocalPositionZ(15);
    }

    private void SelectMatch() {
        Singleton<Operations>.Instance.SelectMatch(operationsMatch);
    }


}
