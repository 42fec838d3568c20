using UnityEngine;

// The match's wave timeline display.
public class WaveTimeline : MonoBehaviour
{
}
