/*
 * Salvage button that shows its max sprite when its tween completes and hides it when the tween
 * resets.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class SalvageButton : GuiButton {

    public tk2dTextMesh CaptionLabel;
    public tk2dTextMesh CostLabel;

    public tk2dSprite maxTweenSprite;
    public tk2dUITweenItem tweenItem;

    private void OnEnable() {
        // Handlers are attached only while enabled and removed in OnDisable, so each add is paired
        // with a remove.
        tweenItem.OnTweenComplete += ShowMaxTweenSprite;
        tweenItem.OnTweenReset += HideMaxTweenSprite;
    }

    private void OnDisable() {
        tweenItem.OnTweenComplete -= ShowMaxTweenSprite;
        tweenItem.OnTweenReset -= HideMaxTweenSprite;
    }

    private void ShowMaxTweenSprite() {
        // The max sprite is optional; both handlers do nothing without it.
        if (maxTweenSprite != null) {
            maxTweenSprite.gameObject.SetActive(true);
        }
    }

    private void HideMaxTweenSprite() {
        if (maxTweenSprite != null) {
            maxTweenSprite.gameObject.SetActive(false);
        }
    }
}
