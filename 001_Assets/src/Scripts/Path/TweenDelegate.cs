using UnityEngine;

public delegate void TweenDelegate(Vector3 position, Vector3 direction);
