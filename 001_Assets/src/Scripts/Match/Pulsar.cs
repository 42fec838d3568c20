using UnityEngine;
using System.Collections.Generic;

public class Pulsar : MatchActor
{
    public CapsuleCollider capsuleCollider;
    public SphereCollider pulsarCoreCollider;
    public Collider pulsarVisionCollider;
    public GameObject pulsarOuterRing;
    public GameObject pulsarBuildFxPrefab;
    public List<Collider> touchingPulsars = new List<Collider>();

    public bool placed;
    public bool placeable;
    public bool isPowered;
    public bool lastIsPowered;
    public bool isVisited;
    public bool isSelected;
    public bool prioritizePortals;

    private Grid[] mGrids = new Grid[0];
    private tk2dTextMesh mHpTextMesh;

    public bool IsPointZero { get { return this is PointZeroPulsar; } }

    private static PointZeroPulsar PointZero
    {
        get { return Singleton<MatchManager>.HasPrivateInstance() ? Singleton<MatchManager>.Instance.PointZeroPulsar : null; }
    }

    public override void AddAllowableStatTypes()
    {
        base.AddAllowableStatTypes();
        AddAllowedStatType(PulsarStatType.MaxHp);
        AddAllowedStatType(PulsarStatType.CurHp);
        AddAllowedStatType(PulsarStatType.Armor);
    }

    public override void LocateObjects()
    {
        base.LocateObjects();
        mGrids = GetComponentsInChildren<Grid>(true);
        foreach (Grid grid in mGrids)
        {
            grid.pulsarOwner = this;
        }
    }

    public override void SetData()
    {
        base.SetData();
        InitializeMaxHp(Singleton<DefDataManager>.Instance.matchConstants.PulsarDefaultMaxHP * (1 + Singleton<MatchManager>.Instance.pulsarHealthOverride));
        SetBaseStat(PulsarStatType.Armor, Singleton<DefDataManager>.Instance.matchConstants.PulsarDefaultArmor + Singleton<MatchManager>.Instance.pulsarArmorOverride);
    }

    public override void Reset()
    {
        base.Reset();
        placed = placeable = isPowered = lastIsPowered = isVisited = isSelected = prioritizePortals = false;
        touchingPulsars.Clear();
        actorAnimator.SetBool("Dead", false);
        SetPoweredVisual();
    }

    public override void ReturnToPool()
    {
        base.ReturnToPool();
        PoolManager.RemovePulsarFromPool(this);
    }

    public override void OnDespawn()
    {
        base.OnDespawn();
        if (!placed && PointZero != null)
        {
            PointZero.SetTouchingPulsarVectorLinePositions(transform.position);
        }
    }

    void Update()
    {
        if (isPowered == lastIsPowered)
        {
            return;
        }
        lastIsPowered = isPowered;
        SetPoweredVisual();
        foreach (EdcArray array in GetArrays())
        {
            if (isPowered)
            {
                array.ReactivateArray();
            }
            else
            {
                array.DeactivateArray();
            }
        }
    }

    public float GetVisionRadius()
    {
        return pulsarVisionCollider.bounds.extents.x;
    }

    private void FindTouchingPulsars()
    {
        touchingPulsars.Clear();
        List<Pulsar> pulsars = new List<Pulsar>(PoolManager.PulsarPool);
        pulsars.Add(PointZero);
        foreach (Pulsar pulsar in pulsars)
        {
            if (pulsar != null && pulsar != this && pulsar.placed &&
                CollisionHelpers.CircleCollision(transform.position, capsuleCollider.radius, pulsar.transform.position, pulsar.capsuleCollider.radius))
            {
                touchingPulsars.Add(pulsar.capsuleCollider);
            }
        }
    }

    public bool CheckOverlap()
    {
        FindTouchingPulsars();
        bool joinsNetwork = touchingPulsars.Exists(c => c.GetComponent<Pulsar>().isPowered && c.GetComponent<Pulsar>().IsAlive());

        bool clear = Singleton<Match>.Instance.cameraRegion.ContainsPoint(transform.position);
        foreach (NavitaPortal portal in Singleton<MatchManager>.Instance.Portals)
        {
            clear &= !CollisionHelpers.CircleCollision(pulsarCoreCollider.transform.position, pulsarCoreCollider.radius, portal.transform.position, portal.radius);
        }
        foreach (Collider core in Physics.OverlapSphere(pulsarCoreCollider.transform.position, pulsarCoreCollider.radius, MatchMasks.pulsarCore))
        {
            clear &= core == pulsarCoreCollider;
        }

        placeable = joinsNetwork && clear;
        UpdatePulsarVisual();
        foreach (Grid grid in mGrids)
        {
            grid.SetBlockedIntersect(Singleton<MatchManager>.Instance.allPathPoints);
        }
        PointZero.SetTouchingPulsarVectorLinePositions(transform.position, touchingPulsars);
        return joinsNetwork;
    }

    public bool CheckPlaceable()
    {
        CheckOverlap();
        return placeable;
    }

    public void Place()
    {
        placed = true;
        PointZero.SetTouchingPulsarVectorLinePositions(transform.position);
        SetPoweredVisual();
        if (pulsarBuildFxPrefab != null)
        {
            transform.InstantiateAtLocation(pulsarBuildFxPrefab);
        }
        EventManager.TriggerPulsarPlaced();
    }

    public void PowerUp()
    {
        isVisited = true;
        FindTouchingPulsars();
        foreach (Collider touching in touchingPulsars)
        {
            Pulsar pulsar = touching.GetComponent<Pulsar>();
            if (pulsar.IsAlive() && !pulsar.isVisited)
            {
                pulsar.isPowered = true;
                pulsar.SetPoweredVisual();
                PointZero.pulsarsInChain++;
                pulsar.PowerUp();
            }
        }
    }

    public virtual void UpdatePulsarVisual()
    {
        Color ring = MatchColors.PulsarOuterRingSelected;
        if (!isSelected)
        {
            if (placed)
            {
                ring = isPowered && IsAlive() ? MatchColors.PulsarOuterRingPowered : MatchColors.PulsarOuterRingNotPowered;
            }
            else
            {
                ring = placeable ? MatchColors.PulsarOuterRingPlaceable : MatchColors.PulsarOuterRingBlocked;
            }
        }
        pulsarOuterRing.GetComponent<Renderer>().material.color = ring;
    }

    public void SetPoweredVisual()
    {
        SetAliveVisual();
        SelectGrids(isSelected);
    }

    public void SetAliveVisual()
    {
        Renderer core = pulsarCoreCollider.GetComponent<Renderer>();
        if (core != null)
        {
            core.material.color = !IsAlive() ? MatchColors.PulsarGlowDeactive : isPowered ? MatchColors.PulsarGlowPowered : MatchColors.PulsarGlowNotPowered;
        }
        UpdatePulsarVisual();
    }

    public void SelectGrids(bool selected)
    {
        foreach (Grid grid in mGrids)
        {
            grid.SetGridVisual(selected);
        }
    }

    public void SetSelected(bool selected)
    {
        isSelected = selected;
        UpdatePulsarVisual();
        SelectGrids(selected);
    }

    public static void UnselectAll()
    {
        foreach (Pulsar pulsar in PoolManager.PulsarPool)
        {
            pulsar.SetSelected(false);
        }
        if (PointZero != null)
        {
            PointZero.SetSelected(false);
        }
    }

    public List<EdcArray> GetArrays()
    {
        List<EdcArray> arrays = new List<EdcArray>();
        foreach (Grid grid in mGrids)
        {
            if (grid.array != null)
            {
                arrays.Add(grid.array);
            }
        }
        return arrays;
    }

    public int GetSalePrice()
    {
        DefMatchConstants constants = Singleton<DefDataManager>.Instance.matchConstants;
        return (int) System.Math.Round(constants.PulsarCost * constants.PulsarSalvagePercent / 100f);
    }

    public int GetSalePriceWithArrays()
    {
        int price = GetSalePrice();
        foreach (EdcArray array in GetArrays())
        {
            price += array.GetSalePrice();
        }
        return price;
    }

    public void Repair()
    {
        ModifyHp(maxHp);
        actorAnimator.SetBool("Dead", false);
        SetAliveVisual();
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.PULSARS_REPAIRED, 1);
        EventManager.TriggerPulsarRepaired();
    }

    public override bool TakeDamage(float damage)
    {
        if (!placed || !base.TakeDamage(damage))
        {
            return false;
        }

        EventManager.TriggerPulsarRecievedDamage();
        if (!IsAlive())
        {
            actorAnimator.SetBool("Dead", true);
            SetAliveVisual();
            if (!IsPointZero)
            {
                EventManager.TriggerPulsarDisabled();
            }
        }
        return true;
    }

    public override void ModifyHp(float delta)
    {
        base.ModifyHp(delta);
        UpdatePulsarHpTextMesh();
    }

    public virtual void GiveInfiniteHp(float infinity = MatchEffects.INFINITY)
    {
        InitializeMaxHp(infinity);
        UpdatePulsarHpTextMesh();
    }

    public void SetPulsarHpTextMesh(tk2dTextMesh textMesh)
    {
        mHpTextMesh = textMesh;
        UpdatePulsarHpTextMesh();
    }

    public void UpdatePulsarHpTextMesh()
    {
        if (isSelected && mHpTextMesh != null)
        {
            mHpTextMesh.text = "{0}/{1}".Fmt((int) curHp, (int) maxHp);
        }
    }
}
