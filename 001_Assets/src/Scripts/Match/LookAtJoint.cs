/*
 * Declares a component that has no members of its own.
 */
using UnityEngine;

public class LookAtJoint : MonoBehaviour 
{
}
