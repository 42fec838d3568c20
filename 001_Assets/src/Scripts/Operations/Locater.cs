using UnityEngine;

public class Locater : MonoBehaviour
{
}
