using UnityEngine;

// The match's wave timeline display: Match holds a field of it but never sets or uses it.
public class WaveTimeline : MonoBehaviour
{
}
