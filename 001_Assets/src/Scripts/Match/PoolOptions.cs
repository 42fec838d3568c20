using UnityEngine;

[System.Serializable]
public class PoolOptions
{
    public GameObject prefab;
    public int preLoad;
}
