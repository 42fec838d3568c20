using UnityEngine;
using System.Collections.Generic;

public class Pool : MonoBehaviour
{
    public int limit; // most instances spawned at once, 0 for no limit
    public List<PoolOptions> _PoolOptions = new List<PoolOptions>();

    private List<GameObject> mSpawned = new List<GameObject>();
    private List<GameObject> mDespawned = new List<GameObject>();
    private Dictionary<GameObject, GameObject> mPrefabs = new Dictionary<GameObject, GameObject>();

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            return null;
        }
        mSpawned.RemoveAll(g => g == null);
        mDespawned.RemoveAll(g => g == null);

        if (limit > 0 && mSpawned.Count >= limit)
        {
            return null;
        }
        GameObject instance = mDespawned.Find(g => mPrefabs[g] == prefab);
        if (instance == null)
        {
            instance = Create(prefab);
        }
        mDespawned.Remove(instance);
        mSpawned.Add(instance);
        instance.transform.position = position;
        instance.transform.rotation = rotation;
        instance.SetActive(true);
        instance.BroadcastMessage("OnSpawn", null, SendMessageOptions.DontRequireReceiver);
        return instance;
    }

    public void Despawn(GameObject instance)
    {
        if (mSpawned.Remove(instance))
        {
            instance.BroadcastMessage("OnDespawn", null, SendMessageOptions.DontRequireReceiver);
            instance.SetActive(false);
            mDespawned.Add(instance);
        }
    }

    public void PreLoad()
    {
        foreach (PoolOptions options in _PoolOptions)
        {
            while (options.prefab != null && mDespawned.FindAll(g => mPrefabs[g] == options.prefab).Count < options.preLoad)
            {
                GameObject instance = Create(options.prefab);
                instance.SetActive(false);
                mDespawned.Add(instance);
            }
        }
    }

    private GameObject Create(GameObject prefab)
    {
        GameObject instance = (GameObject) Instantiate(prefab);
        instance.name = prefab.name + "_" + mPrefabs.Count; // unique: actors are looked up by name
        instance.transform.parent = transform;
        mPrefabs[instance] = prefab;
        return instance;
    }
}
