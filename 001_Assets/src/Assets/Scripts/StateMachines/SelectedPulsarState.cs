/*
 * Runs the tactical state in which a pulsar is selected. It reacts to clicks on the pulsar, its
 * grid slots and its EDC arrays, shows and hides the related panels, and buys, sells, repairs and
 * toggles aggro in response to HUD events. Enter wires up mouse callbacks and event handlers, then
 * replays the mouse-up step for the selection the previous state left on Match; Exit removes each
 * subscription and clears the selection. Selections live on the shared Match singleton, while
 * mPlacementEdcArray holds the single unbought preview array. Setting isDone makes Update hand
 * control back to WaitForInputState.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using DarkTonic.MasterAudio;


public class SelectedPulsarState : IState
{
    /// <summary>
    /// Set by a finished purchase or sale, by a click or drag that leaves no pulsar selected, or by
    /// a match pause or end; Update reads it to leave the state.
    /// </summary>
    private bool isDone;
    /// <summary>
    /// Pooled, disabled preview array shown on the selected grid before purchase; at most one
    /// exists, and RemovePlacementEdcArray returns it to the pool unless BuyEdcArray has already
    /// cleared this field.
    /// </summary>
    private EdcArray mPlacementEdcArray;
    /// <summary>
    /// While false, a selected pulsar that isn't alive hides the array build panel in
    /// UpdatePulsarGui.
    /// </summary>
    bool mBuildOnDisabledPulsars;

    public static event EventManager.VoidDelegate OnUpdateEdcArrayButtonPanel;
    public static event EventManager.VoidDelegate OnResetEdcArrayButtonStates;
    public static event EventManager.VoidDelegate OnHideEdcArrayPanel;
    public delegate void ShowEdcArrayPanel(Vector3 worldPosition);
    public static event ShowEdcArrayPanel OnShowEdcArrayPanel;
    public delegate void SetSelectedPulsarPanel(Pulsar selectedPulsar);
    public static event SetSelectedPulsarPanel OnSetSelectedPulsarPanel;
    public delegate void SetSelectedEdcArrayPanel(EdcArray selectedEdcArray);
    public static event SetSelectedEdcArrayPanel OnSetSelectedEdcArrayPanel;
    /// <summary>
    /// Raised by TriggerPurchaseEdcArrayClicked; this state handles it in PurchaseEdcArray only
    /// between Enter and Exit.
    /// </summary>
    public static event System.Action<tk2dUIItem> OnPurchaseEdcArrayClicked;

    public void Enter(StateMachine runner)
    {
        isDone = false;
        OnPurchaseEdcArrayClicked += PurchaseEdcArray;
        // Mouse callbacks are assigned, not added, so they replace any handler the previous state
        // installed; Exit sets them back to null.
        Singleton<InputManager>.Instance.OnMouseDown = HandleMouseDown;
        Singleton<InputManager>.Instance.OnMouseUp = HandleMouseUp;
        EventManager.OnPulsarDisabled += UpdatePulsarGui;
        EventManager.OnPulsarRepaired += UpdatePulsarGui;
        EventManager.OnPulsarRecievedDamage += UpdatePulsarGui;
        MatchHud.OnRepairSelectedPulsar += RepairSelectedPulsar;
        MatchHud.OnSalvageSelectedPulsar += SalvageSelectedPulsar;
		MatchHud.OnAggroSelectedPulsar += AggroSelectedPulsar;
        MatchHud.OnSalvageSelectedArray += SalvageSelectedArray;
        Match.OnMatchPaused += SetDone;
        Match.OnMatchEnded += SetDone;
        DragMap.OnTweenCameraToHeightComplete += DoneMoving;
        Match.OnUpdateEdcArrayDetailsPanel += UpdateEdcArrayDetailsPanel;
        // Runs the mouse-up step at once, so the array, grid or pulsar that WaitForInputState
        // stored on Match is highlighted and framed without a second click.
        ProcessMouseUp();
    }
 
    public void Exit()
    {
        OnPurchaseEdcArrayClicked -= PurchaseEdcArray;
        Singleton<InputManager>.Instance.OnMouseDown = null;
        Singleton<InputManager>.Instance.OnMouseUp = null;
        EventManager.OnPulsarDisabled -= UpdatePulsarGui;
        EventManager.OnPulsarRepaired -= UpdatePulsarGui;
        EventManager.OnPulsarRecievedDamage -= UpdatePulsarGui;

        Match.OnMatchPaused -= SetDone;
        Match.OnMatchEnded -= SetDone;
        MatchHud.OnRepairSelectedPulsar -= RepairSelectedPulsar;
        MatchHud.OnSalvageSelectedPulsar -= SalvageSelectedPulsar;
		MatchHud.OnAggroSelectedPulsar -= AggroSelectedPulsar;
        MatchHud.OnSalvageSelectedArray -= SalvageSelectedArray;
        DragMap.OnTweenCameraToHeightComplete -= DoneMoving;
        Match.OnUpdateEdcArrayDetailsPanel -= UpdateEdcArrayDetailsPanel;
        // Discards any unbought preview so it doesn't outlive the state.
        RemovePlacementEdcArray();
        CancelSelection(true);
        TriggerHideEdcArrayPanel();
        TriggerSetSelectedPulsarPanel(null);
        Pulsar.UnselectAll();
        // Clearing SelectedPulsar before UpdatePulsarGui makes the HUD receive the disallow-sale
        // and disallow-repair values.
        Singleton<Match>.Instance.SelectedPulsar = null;
        UpdatePulsarGui();
        DisableEdcArrayGui();
    }

    /// <summary>
    /// Matches the signature of the pause and end events; the flag is ignored.
    /// </summary>
    private void SetDone(bool playerWon)
    {
        SetDone();
    }

    private void SetDone()
    {
        isDone = true;
    }
	
	void HandleMouseDown()
    {
        ProcessMouseDown();
    }

	void HandleMouseUp()
	{
        ProcessMouseUp();
	}

    /// <summary>
    /// Returns WaitForInputState once isDone is set, otherwise None, which keeps this state
    /// running.
    /// </summary>
    public int Update(float delta)
    {
        if (isDone)
        {
            return TacticalStateType.WaitForInputState;
        }

        return TacticalStateType.None;
    }
	
	/// <summary>
	/// Clears the old grid and array selection, then raycasts in priority order (array, grid,
	/// pulsar), storing each result straight into Match inside the condition. A hit array or grid
	/// leaves SelectedPulsar as it was; only when both miss is the pulsar raycast again, and a miss
	/// there ends the state.
	/// </summary>
	void ProcessMouseDown()
	{
        CancelSelection(true);

        if ((Singleton<Match>.Instance.SelectedEdcArray = Singleton<Match>.Instance.RaycastEdcArray()) != null)
        {
            ProcessSelectedEdcArray();
        }
        else if ((Singleton<Match>.Instance.SelectedGrid = Singleton<Match>.Instance.RaycastGrid()) != null)
        {
            DisableEdcArrayGui();
            ProcessGrid();
        }
        else if ((Singleton<Match>.Instance.SelectedPulsar = Singleton<Match>.Instance.RaycastPulsar()) == null)
        {
            isDone = true;
        }
    }
 
    /// <summary>
    /// An array selection takes precedence over a grid selection. SelectPulsarCheck sets isDone
    /// unless a pulsar is selected and the drag was short, so the SelectedPulsar dereference below
    /// runs only with a pulsar present.
    /// </summary>
    void ProcessMouseUp()
    {
        if (Singleton<Match>.Instance.SelectedEdcArray)
        {
            ProcessSelectedEdcArray();
        }
        else if (Singleton<Match>.Instance.SelectedGrid)
        {
            DisableEdcArrayGui();
            ProcessGrid();
        }
        SelectPulsarCheck();

        if (!isDone && !DragMap.cameraMoving)
        {
            TweenScroll(Singleton<Match>.Instance.SelectedPulsar.transform.position, 0.2f);
        }
    }

    /// <summary>
    /// Moves the camera to frame pos at the camera's current height, then runs DoneMoving either
    /// when the tween ends or at once. Mathf.Lerp(0, 1, t) just clamps the zoomed-out fraction to
    /// 0..1, so the move threshold grows with zoom: at 0.5 zoomed out the camera moves only if the
    /// target is over 16 units away, and when fully zoomed in any nonzero distance moves it.
    /// </summary>
    void TweenScroll(Vector3 pos, float tweenDuration)
    {
        bool isMoving = false;
		
		float zoomPercent = Mathf.Lerp(0f, 1f, Singleton<DragMap>.Instance.CurrentZoomedOutPercent());

        Vector3 desiredPos = pos;
		
		desiredPos.y = Camera.main.transform.position.y;

        // The target is pulled back along z by the MathHelpers offset, the no-zoom tutorial pushes
        // it 20 units forward again, and bounds are applied last so the clamped point is the final
        // target.
        desiredPos -= Vector3.forward * MathHelpers.GetCameraZOffset(Camera.main);

        if (Singleton<TutorialManager>.Instance.NoZoomTutorialRunning())
        {
            desiredPos += Vector3.forward * 20f;
        }

        desiredPos = Singleton<DragMap>.Instance.KeepCameraInBounds(desiredPos);

        float distance = Vector3.Distance(Camera.main.transform.position, desiredPos);
        if (distance > 32*zoomPercent)
        {
            // Kills any running camera tween so two moves don't overlap; DoneMoving is attached as
            // OnComplete so the panels appear only after the camera settles.
            Camera.main.transform.DOKill();
            Camera.main.transform.DOMove(desiredPos, 0.3f).OnComplete(DoneMoving).SetAutoKill(true);
            isMoving = true;
        }

        if (!isMoving)
        {
            DoneMoving();
        }
    }
	
	/// <summary>
	/// Shows the panels for whatever is selected once the camera stops; DragMap's height tween also
	/// calls it. The grid panel sits at the owner pulsar, shifted by -(1 - zoomed-out fraction) *
	/// 10 on z and by +5 for pulsars that aren't point zero; at 0.25 zoomed out that gives -7.5 + 5
	/// = -2.5.
	/// </summary>
	void DoneMoving()
	{
        if (Singleton<Match>.Instance.SelectedEdcArray != null)
        {
            TriggerSetSelectedEdcArrayPanel(Singleton<Match>.Instance.SelectedEdcArray);
            EventManager.TriggerShowEdcArrayDetails(true, Singleton<Match>.Instance.SelectedEdcArray.defId, PositionIsOnLeft(Singleton<Match>.Instance.SelectedEdcArray.transform.position), Singleton<Match>.Instance.SelectedEdcArray.BuffStats);
            UpdateSellGui();
        }

        if (Singleton<Match>.Instance.SelectedGrid != null)
        {
            Vector3 showPos = Singleton<Match>.Instance.SelectedGrid.pulsarOwner.transform.position;
            
            float zoomPercent = Mathf.Lerp(1f, 0f, Singleton<DragMap>.Instance.CurrentZoomedOutPercent());
			
			showPos.z = showPos.z - zoomPercent * 10;
			
			if (!Singleton<Match>.Instance.SelectedGrid.pulsarOwner.IsPointZero) showPos.z += 5;
            TriggerShowEdcArrayPanel(showPos);
        }

        if (Singleton<Match>.Instance.SelectedPulsar != null)
        {
			TriggerSetSelectedPulsarPanel(Singleton<Match>.Instance.SelectedPulsar);
            UpdatePulsarGui();
        }

	}

    /// <summary>
    /// Clears every pulsar highlight, then highlights the selected pulsar again only if the drag
    /// distance was under 5. A longer drag counts as moving the map, which deselects and ends the
    /// state.
    /// </summary>
    private void SelectPulsarCheck()
    {
        Pulsar.UnselectAll();

        if (Singleton<Match>.Instance.SelectedPulsar != null && Singleton<DragMap>.Instance.DragDistance() < 5f)
        {
            Singleton<Match>.Instance.SelectedPulsar.SetSelected(true);
        }
        else
        {
            isDone = true;
        }
    }

    /// <summary>
    /// Turns off the indicators on every array, then turns on the range and targetable indicators
    /// for the selected array only and drops any preview; with no array selected, the build panel
    /// is hidden.
    /// </summary>
    void ProcessSelectedEdcArray()
    {
        EdcArray selectedArray = Singleton<Match>.Instance.SelectedEdcArray;
        DisableEdcArrayGui();

        if (selectedArray != null)
        {
            RemovePlacementEdcArray();
            selectedArray.SetRangeIndicatorVisibility(true);
            selectedArray.SetAllInRangeTargetableIndicators(true);
        }
        else
        {
            TriggerHideEdcArrayPanel();
        }
    }

	/// <summary>
	/// Compares screen x with half the pixel width using integer division; at 1281 pixels the split
	/// falls at 640.
	/// </summary>
	bool PositionIsOnLeft(Vector3 pos)
	{
        return (Camera.main.WorldToScreenPoint(pos).x < Camera.main.pixelWidth / 2);
	}

    void UpdateSellGui()
    {
        EdcArray array = Singleton<Match>.Instance.SelectedEdcArray;

        if (array != null)
        {
            EventManager.TriggerAllowArraySale(true, array.GetSalePrice());
        }
        else
        {
            EventManager.TriggerAllowArraySale(false, 0);
        }
    }

    /// <summary>
    /// Pushes the selected pulsar's aggro, sale and repair options to the HUD. Point-zero pulsars
    /// and an empty selection send false with a price of 0, so they can be neither sold nor
    /// repaired; repair is offered only while HP is below max.
    /// </summary>
    void UpdatePulsarGui()
    {
        Pulsar pulsar = Singleton<Match>.Instance.SelectedPulsar;
        
        if (pulsar != null)
        {
            if (!pulsar.IsAlive() && !mBuildOnDisabledPulsars)
            {
                TriggerHideEdcArrayPanel();
            }
            EventManager.TriggerPulsarAggroToggled(pulsar.prioritizePortals);

            if (!pulsar.IsPointZero)
            {
                EventManager.TriggerAllowPulsarSale(true, pulsar.GetSalePriceWithArrays());
                EventManager.TriggerAllowPulsarRepair(!pulsar.HasMaxHP, Singleton<DefDataManager>.Instance.matchConstants.PulsarRepairCost);
            }
            else
            {
                EventManager.TriggerAllowPulsarSale(false, 0);
                EventManager.TriggerAllowPulsarRepair(false, 0);
            }
        }
        else
        {
            EventManager.TriggerAllowPulsarRepair(false, 0);
            EventManager.TriggerAllowPulsarSale(false, 0);
        }
    }

    /// <summary>
    /// Does nothing until the "Arrays" pool exists; after that it turns off the range and target
    /// indicators of every registered array and hides the details panel.
    /// </summary>
    public void DisableEdcArrayGui()
    {
        if(PoolManager.Pools.ContainsKey("Arrays"))
        {
            EdcArray array = null;
            List<EdcArray> list = PoolManager.EdcArrayPool;

            for (int i = 0; i < list.Count; i++)
            {
                array = list[i];

                array.SetRangeIndicatorVisibility(false);
                array.SetAllInRangeTargetableIndicators(false);
            }

            EventManager.TriggerShowEdcArrayDetails(false, 0, false, null);
        }
    }
	
	/// <summary>
	/// Clears the grid and array selection but never SelectedPulsar. Pass true to also discard the
	/// unbought preview; pass false where the preview must be kept or has already been dealt with.
	/// </summary>
	public void CancelSelection(bool destroySelection)
	{
		if(destroySelection) RemovePlacementEdcArray();
		if(Singleton<Match>.Instance.SelectedGrid != null)Singleton<Match>.Instance.SelectedGrid.HighlightGridSlot(false);
		Singleton<Match>.Instance.SelectedGrid = null;
		Singleton<Match>.Instance.SelectedEdcArray = null;
		TriggerHideEdcArrayPanel();
        TriggerSetSelectedEdcArrayPanel(null);
		UpdateSellGui();
	}

	void RemovePlacementEdcArray()
	{
		if(mPlacementEdcArray != null)
		{
			PoolManager.RemoveEdcArrayFromPool(mPlacementEdcArray);
            mPlacementEdcArray = null;
		}		
	}

    /// <summary>
    /// A grid stays selected only while the selected pulsar is alive and powered; otherwise
    /// SelectedGrid is cleared. The slot is shown, highlighted and given a sound only when it is
    /// empty and no preview is being placed.
    /// </summary>
    public void ProcessGrid()
    {
        Pulsar pulsar = Singleton<Match>.Instance.SelectedPulsar;

        if (pulsar != null && pulsar.IsAlive() &&
           (pulsar.isPowered))
        {
            Grid grid = Singleton<Match>.Instance.SelectedGrid;

            if (CheckIfGridIsFree() &&
                mPlacementEdcArray == null)
            {
                grid.GetComponent<Renderer>().enabled = true;
                grid.HighlightGridSlot(true);

                SoundEffect.Play("ui_select_placement_slot");  
            }
        }
        else
        {
            Singleton<Match>.Instance.SelectedGrid = null;
        }        
    }


    /// <summary>
    /// True only for a selected grid slot that holds no array.
    /// </summary>
    public bool CheckIfGridIsFree()
    {
        if (Singleton<Match>.Instance.SelectedGrid == null ||
            Singleton<Match>.Instance.SelectedGrid.array != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Repairs the selected pulsar only if it is damaged and the repair cost can be spent; the heal
    /// effect is spawned rotated 90 degrees about x.
    /// </summary>
    public void RepairSelectedPulsar()
    {
        Pulsar pulsar = Singleton<Match>.Instance.SelectedPulsar;

        if (pulsar != null && !pulsar.IsFullHp())
        {
            if (Singleton<Match>.Instance.SpendAuricEnergy(Singleton<DefDataManager>.Instance.matchConstants.PulsarRepairCost))
            {
                pulsar.Repair();
                PoolManager.Pools["Particles"].Spawn(Singleton<MatchEffects>.Instance.healFx, pulsar.transform.position, Quaternion.Euler(new Vector3(90, 0f, 0f)));
            }
        }
    }

    public void SalvageSelectedArray()
    {
        SellEdcArray();
    }

    public void SalvageSelectedPulsar()
    {
        SellPulsar();
    }
	
	/// <summary>
	/// Toggles the pulsar's portal priority; the HUD shows the new value on the next
	/// UpdatePulsarGui.
	/// </summary>
	public void AggroSelectedPulsar()
	{
		Pulsar pulsar = Singleton<Match>.Instance.SelectedPulsar;

        if (pulsar != null)
        {
			pulsar.prioritizePortals = !pulsar.prioritizePortals;
        }
	}

    /// <summary>
    /// Clicked items without an EdcArrayButton are ignored.
    /// </summary>
    public void PurchaseEdcArray(tk2dUIItem obj)
    {
        EdcArrayButton buttonScript = obj.GetComponent<EdcArrayButton>();
        if (buttonScript)
        {
            CreateEdcArray(buttonScript);
        }
    }

    /// <summary>
    /// Refunds the array's sale price as auric energy, records it as salvage income, removes
    /// ARRAY_SUPPLY from supply, restores the grid slot's visual and refreshes the pulsar HUD.
    /// SellPulsar calls this once for each connected array.
    /// </summary>
    public void SellEdcArray(EdcArray selectedArray)
    {
        selectedArray.SetRangeIndicatorVisibility(false);
        if (selectedArray != null) selectedArray.ReturnToPool();
        int aeToAdd = selectedArray.GetSalePrice();

        DefEdcArray edcDef = Singleton<DefDataManager>.Instance.GetEdcArrayDef(selectedArray.defId);

        Singleton<Match>.Instance.ModifyAuricEnergy(aeToAdd);
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.AE_EARNED_FROM_SALVAGING, aeToAdd);
        Singleton<Match>.Instance.DisplayRewardLabel(selectedArray.transform.position, aeToAdd);
        Singleton<Match>.Instance.ModifySupply(-Match.ARRAY_SUPPLY);

        MasterAudio.PlaySound3DAtVector3("edc_array_salvage", selectedArray.transform.position);

        EventManager.TriggerShowEdcArrayDetails(false, 0, false, null);
        selectedArray.grid.SetGridVisual(true);

        selectedArray.transform.InstantiateAtLocation(Singleton<MatchEffects>.Instance.edcArraySalvageFx);

        UpdatePulsarGui();

        TutorialManager.TriggerTutorialEdcSalvaged();
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.EDC_ARRAYS_SALVAGED, 1);
    }

    /// <summary>
    /// Purchases in two clicks. A click on an Active or Unselected button spawns a fresh preview on
    /// the selected grid and shows its details; a click on a button already in Selected state buys
    /// that preview. Nothing happens without a selected grid or with less auric energy than the
    /// button's aeCost. After any click all buttons are reset, and the clicked one is marked
    /// selected only if its state, read after the reset, is Active.
    /// </summary>
    public void CreateEdcArray(EdcArrayButton edcArrayButton)
    {
        int buttonIndex = edcArrayButton.Index;

        if (!Singleton<Match>.Instance.SelectedGrid || !Singleton<Match>.Instance.EnoughAuricEnergy(edcArrayButton.aeCost))
        {
            return;
        }

        if (edcArrayButton.State == EdcArrayButtonState.Active ||
            edcArrayButton.State == EdcArrayButtonState.Unselected)
        {
            InstantiateEdcArray(buttonIndex);
        }

        if (mPlacementEdcArray != null)
        {
            mPlacementEdcArray.transform.position = Singleton<Match>.Instance.SelectedGrid.transform.position;
            mPlacementEdcArray.SetRangeIndicatorVisibility(true);
            mPlacementEdcArray.SetPreviewVisual();

            EventManager.TriggerShowEdcArrayDetails(true, mPlacementEdcArray.defId, PositionIsOnLeft(Singleton<Match>.Instance.SelectedGrid.transform.position), null);
        }


        if (mPlacementEdcArray != null &&
            edcArrayButton.State == EdcArrayButtonState.Selected)
        {
            TriggerHideEdcArrayPanel();
            BuyEdcArray(edcArrayButton);
        }

        TriggerResetEdcArrayButtonStates();

        if (edcArrayButton.State == EdcArrayButtonState.Active)
        {
            edcArrayButton.SetSelected();
        }
    }

    /// <summary>
    /// Sells the current array selection, then clears the grid and array selection while keeping
    /// the pulsar selected.
    /// </summary>
    public void SellEdcArray()
    {
        if (Singleton<Match>.Instance.SelectedEdcArray == null)
        {
            Debug.LogError("Attempted to sell edcArray but none is selected.");
        }

        SellEdcArray(Singleton<Match>.Instance.SelectedEdcArray);
        CancelSelection(false);
    }

    /// <summary>
    /// Replaces any existing preview with a new pooled instance of the equipped array at index. The
    /// instance spawns at the out-of-view point and is disabled, so its Update doesn't run until
    /// BuyEdcArray enables it.
    /// </summary>
    public void InstantiateEdcArray(int index)
    {
        if(mPlacementEdcArray != null)
        {
            PoolManager.RemoveEdcArrayFromPool(mPlacementEdcArray);
            mPlacementEdcArray = null;
        }

        mPlacementEdcArray = PoolManager.Pools["Arrays"].Spawn(Singleton<Match>.Instance.mEquippedEdcArrayDefs[index].prefab, Singleton<MatchEffects>.Instance.outOfView, Quaternion.identity).GetComponent<EdcArray>();
        PoolManager.AddEdcArrayToPool(mPlacementEdcArray);

        mPlacementEdcArray.grid = Singleton<Match>.Instance.SelectedGrid;
        mPlacementEdcArray.enabled = false;
    }

    /// <summary>
    /// Charges the definition's cost, which is a different field from the aeCost checked in
    /// CreateEdcArray. On success the preview becomes a live array bound both ways to the grid,
    /// with build effects, a sound and a first action delayed by its cooldown, and it counts toward
    /// stats and supply. Both success and failure end the state.
    /// </summary>
    public bool BuyEdcArray(EdcArrayButton edcArrayButton)
    {
        EdcArray edcArrayScript = mPlacementEdcArray.GetComponentInChildren<EdcArray>();

        bool purchaseSuccess = Singleton<Match>.Instance.SpendAuricEnergy(edcArrayButton.edcArrayDef.cost);

        if (purchaseSuccess)
        {
            Singleton<Match>.Instance.DisplayRewardLabel(
                Singleton<Match>.Instance.SelectedGrid.transform.position, 
                -edcArrayButton.edcArrayDef.cost);
            
            Singleton<Match>.Instance.ModifySupply(Match.ARRAY_SUPPLY);
            Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.EDC_ARRAYS_BUILT, 1);

            edcArrayScript.enabled = true;
            edcArrayScript.SetRangeIndicatorVisibility(false);
            edcArrayScript.SetAllInRangeTargetableIndicators(false);

            edcArrayScript.grid = Singleton<Match>.Instance.SelectedGrid;
            Singleton<Match>.Instance.SelectedGrid.array = edcArrayScript;

            if (Singleton<MatchEffects>.Instance.buildFx)
            {
                GameObject fx = PoolManager.Pools["Particles"].Spawn(Singleton<MatchEffects>.Instance.buildFx, mPlacementEdcArray.transform.position, Quaternion.Euler(new Vector3(0f,0f,0f)));
                edcArrayScript.buildFx = fx;
            }

            // Dropping the reference keeps the later CancelSelection and Exit from returning the
            // built array to the pool.
            mPlacementEdcArray = null;
			edcArrayScript.CallActionDelayed(edcArrayScript.Cooldown);
            EventManager.TriggerShowEdcArrayDetails(false, 0, false, null);
            edcArrayScript.grid.HighlightGridSlot(false);
            edcArrayScript.grid.SetGridVisual(false);

            MasterAudio.PlaySound3DAtVector3("edc_array_build_start", edcArrayScript.transform.position);

            if (edcArrayScript.isOffensive)
                Singleton<Match>.Instance.numOffensiveArraysBuilt += 1;

            TutorialManager.TriggerTutorialArrayBuilt();

            if (!Singleton<PlayerDataManager>.Instance.FlagIsSet(FlagType.TUTORIAL_BUILD_ARRAY_COMPLETE))
            {
                Singleton<TutorialManager>.Instance.ShowPreCompletionMessage(TutorialConstants.TUTORIAL_BUILD_ARRAY);
            }

            isDone = true;      
        }
        else
        {
            // A failed purchase discards the preview.
            CancelSelection(true);
            TriggerHideEdcArrayPanel();
            isDone = true;
        }

        CancelSelection(false);

        return purchaseSuccess;
    }

    /// <summary>
    /// Clears SelectedPulsar after the sale, so the HUD refresh offers no sale or repair.
    /// </summary>
    public void SellPulsar()
    {
        Pulsar pulsarScript = Singleton<Match>.Instance.SelectedPulsar;
        SellPulsar(pulsarScript);
        Singleton<Match>.Instance.SelectedPulsar = null;
        
        Singleton<Match>.Instance.CheckOverlaps();
        UpdatePulsarGui();
        isDone = true;
    }

    /// <summary>
    /// Each connected array is refunded separately through SellEdcArray before the pulsar's own
    /// price is added, so supply drops by ARRAY_SUPPLY per array plus PULSAR_SUPPLY.
    /// TriggerPulsarDisabled also reaches this state's UpdatePulsarGui while it is subscribed.
    /// </summary>
    public void SellPulsar(Pulsar pulsar)
    {
        // sell all arrays connected
        var arrays = pulsar.GetArrays();
        foreach(var array in arrays)
        {
            SellEdcArray(array);
        }
        int aeToAdd = pulsar.GetSalePrice();

        Singleton<Match>.Instance.ModifyAuricEnergy(aeToAdd);
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.AE_EARNED_FROM_SALVAGING, aeToAdd);
        Singleton<Match>.Instance.DisplayRewardLabel(pulsar.transform.position, aeToAdd);
        Singleton<Match>.Instance.ModifySupply(-Match.PULSAR_SUPPLY);

        MasterAudio.PlaySound3DAtVector3("pulsar_salvage", pulsar.transform.position);

        pulsar.transform.InstantiateAtLocation(pulsar.pulsarBuildFxPrefab);

        EventManager.TriggerShowEdcArrayDetails(false, 0, false, null);
        pulsar.ReturnToPool();
        EventManager.TriggerPulsarDisabled();

        TutorialManager.TriggerTutorialEdcSalvaged();
        Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.PULSARS_SALVAGED, 1);
    }

    /// <summary>
    /// Sends the selected array's details again when Match raises its update event; does nothing
    /// with no array selected.
    /// </summary>
    public void UpdateEdcArrayDetailsPanel()
    {
        var edcArray = Singleton<Match>.Instance.SelectedEdcArray;
        if (edcArray != null)
        {
            EventManager.TriggerShowEdcArrayDetails(true, edcArray.defId, PositionIsOnLeft(edcArray.transform.position), edcArray.BuffStats);
        }
    }

    /// <summary>
    /// Each Trigger method raises its event only when the event has a subscriber, so a call with no
    /// listener does nothing.
    /// </summary>
    public static void TriggerSetSelectedPulsarPanel(Pulsar selectedPulsar)
    {
        if (OnSetSelectedPulsarPanel != null)
        {
            OnSetSelectedPulsarPanel(selectedPulsar);
        }
    }
    
    public static void TriggerSetSelectedEdcArrayPanel(EdcArray selectedEdcArray)
    {
        if (OnSetSelectedEdcArrayPanel != null)
        {
            OnSetSelectedEdcArrayPanel(selectedEdcArray);
        }
    }

    public static void TriggerUpdateEdcArrayButtonPanel()
    {
        if (OnUpdateEdcArrayButtonPanel != null)
        {
            OnUpdateEdcArrayButtonPanel();
        }
    }

    public static void TriggerShowEdcArrayPanel(Vector3 position)
    {
        if(OnShowEdcArrayPanel != null)
        {
            OnShowEdcArrayPanel(position);
        }
    }

    public static void TriggerResetEdcArrayButtonStates()
    {
        if(OnResetEdcArrayButtonStates != null)
        {
            OnResetEdcArrayButtonStates();
        }
    }

    public static void TriggerHideEdcArrayPanel()
    {
        if (OnHideEdcArrayPanel != null)
        {
            OnHideEdcArrayPanel();
        }
    }

    public static void TriggerPurchaseEdcArrayClicked(tk2dUIItem obj)
    {
        if (OnPurchaseEdcArrayClicked != null)
        {
            OnPurchaseEdcArrayClicked(obj);
        }
    }
}
