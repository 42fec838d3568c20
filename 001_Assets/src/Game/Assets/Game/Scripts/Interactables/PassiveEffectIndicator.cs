/*
 * Empty component that declares no fields or methods.
 */
using UnityEngine;

public class PassiveEffectIndicator : MonoBehaviour
{
}
