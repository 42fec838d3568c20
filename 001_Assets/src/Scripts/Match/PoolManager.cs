using UnityEngine;
using System.Collections.Generic;

public class PoolManager : Singleton<PoolManager>
{
    public static Dictionary<string, Pool> Pools = new Dictionary<string, Pool>();
    public static Dictionary<string, Navita> NavitaPool = new Dictionary<string, Navita>();
    public static List<Pulsar> PulsarPool = new List<Pulsar>();
    public static Dictionary<string, Pulsar> PulsarPoolDictionary = new Dictionary<string, Pulsar>();
    public static List<EdcArray> EdcArrayPool = new List<EdcArray>();
    public static Dictionary<string, EdcArray> EdcArrayPoolDictionary = new Dictionary<string, EdcArray>();

    public static bool PoolExists { get { return HasPrivateInstance(); } }

    public override void Awake()
    {
        base.Awake();
        foreach (Pool pool in GetComponentsInChildren<Pool>(true))
        {
            Add(pool);
        }

        // the Arrays pool holds one option per array, in defId order
        Pool arrays;
        if (Pools.TryGetValue("Arrays", out arrays))
        {
            foreach (DefEdcArray def in Singleton<DefDataManager>.Instance.GetEdcArrayDefs())
            {
                while (arrays._PoolOptions.Count < def.defId)
                {
                    arrays._PoolOptions.Add(new PoolOptions());
                }
                arrays._PoolOptions[def.defId - 1].prefab = def.prefab;
            }
        }
    }

    void OnDestroy()
    {
        Pools.Clear();
        NavitaPool.Clear();
        PulsarPool.Clear();
        PulsarPoolDictionary.Clear();
        EdcArrayPool.Clear();
        EdcArrayPoolDictionary.Clear();
    }

    public static void Add(Pool pool)
    {
        if (pool != null)
        {
            Pools[pool.name.Replace("(Clone)", "")] = pool;
        }
    }

    public static void AddPulsarToPool(Pulsar pulsar)
    {
        PulsarPool.Add(pulsar);
        PulsarPoolDictionary[pulsar.name] = pulsar;
    }

    public static void RemovePulsarFromPool(Pulsar pulsar)
    {
        PulsarPool.Remove(pulsar);
        PulsarPoolDictionary.Remove(pulsar.name);
        Pools["Pulsars"].Despawn(pulsar.gameObject);
    }

    public static void AddEdcArrayToPool(EdcArray edcArray)
    {
        EdcArrayPool.Add(edcArray);
        EdcArrayPoolDictionary[edcArray.name] = edcArray;
    }

    public static void RemoveEdcArrayFromPool(EdcArray edcArray)
    {
        EdcArrayPool.Remove(edcArray);
        EdcArrayPoolDictionary.Remove(edcArray.name);
        Pools["Arrays"].Despawn(edcArray.gameObject);
    }
}
