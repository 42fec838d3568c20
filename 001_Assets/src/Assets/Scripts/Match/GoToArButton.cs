/*
 * Only holds inspector references for the button's disabled overlay and cooldown sprites.
 */
using UnityEngine;

public class GoToArButton : MonoBehaviour
{
    public tk2dBaseSprite disabledOverlaySprite;
    public tk2dClippedSprite cooldownClippedSprite;
}
