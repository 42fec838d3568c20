using UnityEngine;

// Marks the point (and direction) an EdcArray's projectiles leave from.
public class ShotPosition : MonoBehaviour
{
}
