/*
 * Builds a horizontally scrolling list of Edc Array definitions and a row of loadout slot buttons,
 * then keeps the selected array's model, details text and equip, upgrade and unlock buttons in
 * step with player data. Awake creates the overlay, the slots and the list items and picks a first
 * selection; OnEnable refreshes the labels and subscribes the click handlers, and OnDisable
 * removes them. Most interactions go through SetSelectedArray, which moves the highlight and
 * rebuilds the model, the equip label and the details, followed by EnsureFullyVisible to tween the
 * list. Equipping with no free slot enters a swap mode held in mWaitingForSwapClick and
 * mEdcArrayDataToSwapIn, which ends when the player taps a filled slot or the darkness overlay.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// This is the dialog that shows up when the player taps the Edc Array icon in the dock. From here players can view and
/// equip the Edc Arrays. They can also access the upgrade arrays dialog.
/// </summary>
public class PopupArrayLoadOut : PopupBase
{
    /// <summary>
    /// Scroll tween duration used for the first selection in Awake and when a filled loadout slot
    /// is tapped.
    /// </summary>
    private const float AUTO_SCROLL_TWEEN_DURATION = 0.25f;
    /// <summary>
    /// Shorter duration used when the selection changes from the list itself or from the left and
    /// right buttons.
    /// </summary>
    private const float ENSURE_VISIBLE_TWEEN_DURATION = 0.05f;
    /// <summary>
    /// Z depth for the swap overlay, and also for the IAP waiting dialog and its overlay. The slots
    /// sit half a unit more negative than this, which is the depth order the swap flow relies on:
    /// the overlay covers the popup while the slots must still get the tap that completes a swap.
    /// </summary>
    private const float SWAP_DARKNESS_OVERLAY_Z_POSITION = -5f;
    /// <summary>
    /// World Z given to each slot when InitArraySlots creates it.
    /// </summary>
    private const float ARRAY_LOADOUT_BUTTONS_Z_POSITION = -5.5f;

    public tk2dUIItem buttonClose;
    public tk2dUIItem buttonUpgrade;
    public tk2dUIItem buttonEquip;
    public tk2dUIItem buttonUnlockWithIap;

    public tk2dTextMesh buttonEquipLabel;
    public tk2dTextMesh headingLabel;
    public tk2dTextMesh arrayDetailsNameLabel;
    public tk2dTextMesh arrayDetailsCostLabel;
    public tk2dTextMesh arrayDetailsDetaillabel;
    public tk2dTextMesh nanosLabel;

    /// <summary>
    /// Instantiated once per loadout slot in InitArraySlots.
    /// </summary>
    public GameObject arraySlotPrefab;
    /// <summary>
    /// Template for list items; Awake instantiates and activates one copy per displayed definition.
    /// </summary>
    public tk2dUILayout listItemPrefab;
    public Transform currentLoadoutTransform;

    /// <summary>
    /// One slot button per entry of GetEquippedEdcArrayDefIds, in the same order;
    /// UpdateLoadoutSlots indexes this list with that list's indices, so the two must be the same
    /// length.
    /// </summary>
    private List<EdcArrayButtonOperations> mLoadoutSlots;

    /// <summary>
    /// List items in display order; each item's index equals its position here, which the arrow
    /// buttons and EnsureFullyVisible rely on.
    /// </summary>
    private List<ArrayLoadoutListItem> mArrayListItems;
    private ArrayLoadoutListItem mSelectedListItem;
    /// <summary>
    /// Width of the first item's background, used as the spacing and scroll step for every item.
    /// </summary>
    private float mListItemWidth;
    private float mMaxScrollPosition;
    /// <summary>
    /// Kept with auto-kill turned off so that TweenScroll and OnDestroy can kill it explicitly.
    /// </summary>
    private Tween mAutoScrollTween;
    /// <summary>
    /// True while an equip waits for the player to pick a filled slot to replace; set in
    /// ButtonEquipClicked and cleared by a slot tap or an overlay tap.
    /// </summary>
    private bool mWaitingForSwapClick;
    private DataEdcArray mEdcArrayDataToSwapIn;
    /// <summary>
    /// Full-screen dimmer that Awake instantiates without a parent, so OnDestroy has to destroy it
    /// explicitly.
    /// </summary>
    private tk2dSlicedSprite mDarknessOverlay;

    /// <summary>
    /// Shown together with the overlay during swap mode.
    /// </summary>
    public GameObject swapTooltip;
    public tk2dUIScrollableArea manualScrollableArea;
    public Transform arrayModelContainer;

    public tk2dUIItem leftButton;
    public tk2dUIItem rightButton;

    /// <summary>
    /// Hint effects played while the matching tutorial flags are unset.
    /// </summary>
    public ParticleSystem equipButtonParticleSystem;
    public ParticleSystem upgradeButtonParticleSystem;

    /// <summary>
    /// Close callback supplied by the caller, taken from the popup data in SetData and invoked
    /// before the popup is dismissed.
    /// </summary>
    private event EventManager.VoidDelegate mOnButtonCloseClicked;

    /// <summary>
    /// Called by Unity
    /// </summary>
    private void OnEnable()
    {
        // Runs on every enable, so the costs, slots and details reflect player data changed while
        // the popup was inactive.
        UpdateNanos();
        UpdateEdcArrayData();
        // Handlers are added here and removed in OnDisable, so each enable and disable pair leaves
        // one subscription per button.
        buttonClose.OnClick += ButtonCloseClicked;
        buttonUpgrade.OnClick += ButtonUpgradeClicked;
        buttonEquip.OnClick += ButtonEquipClicked;
        buttonUnlockWithIap.OnClick += ButtonUnlockWithIapClicked;

        leftButton.OnClick += LeftButtonClicked;
        rightButton.OnClick += RightButtonClicked;
    }


    /// <summary>
    /// Called by Unity
    /// </summary>
    private void OnDisable()
    {
        buttonClose.OnClick -= ButtonCloseClicked;
        buttonUpgrade.OnClick -= ButtonUpgradeClicked;
        buttonEquip.OnClick -= ButtonEquipClicked;
        buttonUnlockWithIap.OnClick -= ButtonUnlockWithIapClicked;

        leftButton.OnClick -= LeftButtonClicked;
        rightButton.OnClick -= RightButtonClicked;

        // the DarknessOverlay may have already been destroyed when OnDisable() is called, ensure that it is not null
        if (mDarknessOverlay != null)
        {
            mDarknessOverlay.GetComponent<tk2dUIItem>().OnClick -= DarknessOverlayClicked;
        }
    }


    protected override void LocateObjects()
    {
        base.LocateObjects();
    }


    private void UpdateNanos()
    {
        nanosLabel.text = PlayerDataManager.Instance.curNanos.ToString();
    }

    private void UpdateEdcArrayData()
    {
        // Plays the equip button hint until the equip tutorial flag is set; ButtonEquipClicked
        // sets that flag and stops the effect.
        if (!PlayerDataManager.Instance.FlagIsSet(FlagType.TUTORIAL_EQUIP_ARRAY_COMPLETE))
        {
            equipButtonParticleSystem.Play();
        }

        // update the cost
        if (mArrayListItems != null)
        {
            foreach (ArrayLoadoutListItem item in mArrayListItems)
            {
                item.UpdateCost();
            }

            // Refreshes the slots only after Awake has built the list.
            UpdateLoadoutSlots();
        }

        // Guarded because the details are read from the selected item.
        if (mSelectedListItem != null)
        {
            UpdateArrayDetails();
        }
    }

    private void LeftButtonClicked()
    {
        // Finds the selected item's index by def id and steps back one, wrapping around: with 5
        // items, index 0 goes to 4.
        int currentIndex = mArrayListItems.Find(x => x.edcArrayDefId == mSelectedListItem.edcArrayDefId).index;
        currentIndex--;

        if (currentIndex < 0)
        {
            currentIndex = mArrayListItems.Count - 1;
        }

        SetSelectedByIndex(currentIndex);
    }


    private void RightButtonClicked()
    {
        // Steps forward one with wraparound: with 5 items, index 4 goes to 0.
        int currentIndex = mArrayListItems.Find(x => x.edcArrayDefId == mSelectedListItem.edcArrayDefId).index;
        currentIndex++;

        if (currentIndex > mArrayListItems.Count - 1)
        {
            currentIndex = 0;
        }

        SetSelectedByIndex(currentIndex);
    }


    /// <summary>
    /// Shared by both arrow buttons; it selects by list position and then scrolls that item into
    /// view.
    /// </summary>
    private void SetSelectedByIndex(int index)
    {
        SetSelectedArray(mArrayListItems[index].edcArrayDefId);
        EnsureFullyVisible(mArrayListItems[index], ENSURE_VISIBLE_TWEEN_DURATION);
    }


    /// <summary>
    /// Called by Unity when the dialog is created.
    /// </summary>
    protected override void Awake() // need to use Awake() here instead of Start() because PopupBase is already using Start()
    {
        // Order matters: the overlay and slots must exist before any selection, and the list must
        // be fully built before SetSelectedArray searches it.
        base.Awake();
        CreateDarknessOverlay();
        InitArraySlots();

        mArrayListItems = new List<ArrayLoadoutListItem>();

        float currentListItemPositionX = 0;
        int arrayIndex = 0;

        // sort arrays by display order.
        List<DefEdcArray> sortedList = new List<DefEdcArray>();
        foreach (DefEdcArray array in DefDataManager.Instance.GetEdcArrayDefs())
        {
            // Definitions with a displayOrder of 0 are left out of the list.
            if (array.displayOrder != 0)
            {
                sortedList.Add(array);
            }
        }

        sortedList.Sort(PlayerDataManager.SortEdcArraysByDisplayOrder);

        foreach (DefEdcArray defArray in sortedList)
        {
            // instantiate the prefab
            tk2dUILayout newListItem = Instantiate(listItemPrefab) as tk2dUILayout;

            // parent it to the content container
            newListItem.transform.parent = manualScrollableArea.contentContainer.transform;

            // position it accordingly
            newListItem.transform.localPosition = new Vector3(currentListItemPositionX, 0f, 0f);

            // activate it
            newListItem.transform.gameObject.SetActive(true);

            // initialize it
            ArrayLoadoutListItem script = newListItem.transform.GetComponent<ArrayLoadoutListItem>();
            // Each item gets its position in the sorted list as its index, and ListItemClicked as
            // its click callback.
            script.Initialize(arrayIndex, defArray, ListItemClicked);
            script.SetSelected(false);

            mArrayListItems.Add(script);

            // Set the list item's width on the first iteration
            if (arrayIndex == 0)
            {
                // The width is read only from the first item and used for all of them: with width
                // 100 and 4 items, the items sit at x 0, 100, 200 and 300, and the content length
                // becomes 400.
                mListItemWidth = script.background.GetWidth();
            }

            // update variables
            currentListItemPositionX += mListItemWidth;
            arrayIndex++;
        }

        // tell the scroll view how long our content is
        manualScrollableArea.ContentLength = currentListItemPositionX;

        // For example, a content length of 400 and a visible length of 250 give 150.
        mMaxScrollPosition = manualScrollableArea.ContentLength - manualScrollableArea.VisibleAreaLength;

        // set initial selected list item
        if (PlayerDataManager.Instance.FlagIsSet(FlagType.NEW_ARRAY_UNLOCKED))
        {
            // After a fresh unlock, the last entry of the unlocked list is selected and the flag
            // is cleared, so later openings fall back to the default below.
            SetSelectedArray(PlayerDataManager.Instance.GetUnlockedEdcArrays().Last().defId);
            PlayerDataManager.Instance.ClearFlag(FlagType.NEW_ARRAY_UNLOCKED);
        }
        else
        {
            // Otherwise the Gnat array is selected by default.
            SetSelectedArray((int)DefEdcArray.EdcArrayTypes.Gnat);
        }

        EnsureFullyVisible(mSelectedListItem, AUTO_SCROLL_TWEEN_DURATION);
    }


    private void CreateDarknessOverlay()
    {
        // Loads the overlay prefab from Resources and instantiates it at the scene root.
        GameObject resource = Resources.Load("PopupDarknessOverlay") as GameObject;
        GameObject instance = Instantiate(resource) as GameObject;
        instance.transform.name = "SwapDarknessOverlay";

        mDarknessOverlay = instance.GetComponent<tk2dSlicedSprite>();
        // Made 4 units larger than the camera's screen extents in each dimension and placed at -2,
        // -2 so that it overhangs the visible area.
        mDarknessOverlay.dimensions = new Vector2(mCamera.ScreenExtents.width + 4, mCamera.ScreenExtents.height + 4);
        mDarknessOverlay.SortingOrder = 10;
        mDarknessOverlay.transform.position = new Vector3(-2f, -2f, SWAP_DARKNESS_OVERLAY_Z_POSITION);
        // Starts hidden; ButtonEquipClicked shows it when there is no free slot.
        mDarknessOverlay.gameObject.SetActive(false);

        // This subscription is removed in OnDisable, and the object is destroyed in OnDestroy.
        mDarknessOverlay.GetComponent<tk2dUIItem>().OnClick += DarknessOverlayClicked;
        mDarknessOverlay.GetComponent<tk2dSlicedSprite>().color = new Color(0f, 0f, 0f, 0.85f);
    }


    private void DarknessOverlayClicked()
    {
        // Tapping the dimmed area cancels swap mode and leaves the loadout unchanged.
        mEdcArrayDataToSwapIn = null;
        mWaitingForSwapClick = false;
        mDarknessOverlay.gameObject.SetActive(false);
        swapTooltip.SetActive(false);
    }


    /// <summary>
    /// when an array list item is clicked this is called
    /// </summary>
    private void ListItemClicked(ArrayLoadoutListItem listItemClicked)
    {
        if (listItemClicked.edcArrayDefId == mSelectedListItem.edcArrayDefId) // return early if it's the already selected item
        {
            return;
        }

        SetSelectedArray(listItemClicked.edcArrayDefId);
        EnsureFullyVisible(listItemClicked, ENSURE_VISIBLE_TWEEN_DURATION);

        SoundEffect.Play("ui_button_click_array_selected");
    }


    private void EnsureFullyVisible(ArrayLoadoutListItem listItem, float tweenDuration)
    {
        // The list scrolls by moving the container left, so x = -(index * width) puts the item's
        // left edge at the view's left edge; with width 100 and index 3 that is -300.
        float rightBorder = -(listItem.index * mListItemWidth);
        // The position that puts the item's right edge at the view's right edge: with visible
        // length 250, index 3 and width 100 it is 250 - 300 - 100 = -150.
        float leftBorder = (manualScrollableArea.VisibleAreaLength) - (listItem.index * mListItemWidth) - mListItemWidth;

        // Continuing that example: a container x below -300 means the item is cut off on the left,
        // so the list scrolls to -300; above -150 it is cut off on the right, so it scrolls to
        // -150; anything in between is left as it is.
        if (manualScrollableArea.contentContainer.transform.localPosition.x < rightBorder)
        {
            TweenScroll(rightBorder, tweenDuration);
        }
        else if (manualScrollableArea.contentContainer.transform.localPosition.x > leftBorder)
        {
            TweenScroll(leftBorder, tweenDuration);
        }
        else // its fully visible, all is well
        {
        }
    }


    /// <summary>
    /// Creates one slot button for each entry returned by GetEquippedEdcArrayDefIds and lays them
    /// out left to right under currentLoadoutTransform.
    /// </summary>
    private void InitArraySlots()
    {
        mLoadoutSlots = new List<EdcArrayButtonOperations>();
        List<int> slotsDefId = PlayerDataManager.Instance.GetEquippedEdcArrayDefIds();

        for (int i = 0; i < slotsDefId.Count; i++)
        {
            // instantiate a slot
            GameObject slotObject = Instantiate(arraySlotPrefab) as GameObject;
            slotObject.transform.parent = currentLoadoutTransform;
            // World Z is set first; only local X and Y are changed below, so the depth stays as
            // set.
            slotObject.transform.position = new Vector3(0, 0, ARRAY_LOADOUT_BUTTONS_Z_POSITION);

            EdcArrayButtonOperations script = slotObject.GetComponent<EdcArrayButtonOperations>();
            script.AddClickEvent(EdcArrayButtonClicked);
            mLoadoutSlots.Add(script);

            // position it at prefab width * i
            float width = script.GetWidth();
            slotObject.transform.SetLocalPositionY(0);
            // Slot i sits at i times the slot width: with width 80 the slots are at 0, 80 and 160.
            slotObject.transform.SetLocalPositionX(i*width);

            // A value of -1 marks an empty slot; empty slots and slots past the unlocked count
            // both get a null definition.
            if (slotsDefId[i] != -1) // if equipped in this slot
            {
                DefEdcArray defEdcArray = DefDataManager.Instance.GetEdcArrayDef(slotsDefId[i]);
                script.Init(i, defEdcArray);
            }
            else if (i >= PlayerDataManager.Instance.NumberOfUnlockedEdcArraySlots()) // if locked
            {
                script.Init(i, null);
            }
            else // if empty
            {
                script.Init(i, null);
            }
        }
    }


    /// <summary>
    /// Rewrites each slot's definition from the current loadout; a slot gets null when its id is -1
    /// or its index is at or past the unlocked slot count. With 3 unlocked slots, index 3 shows
    /// empty even if an id is stored there.
    /// </summary>
    private void UpdateLoadoutSlots()
    {
        // Returns if called before InitArraySlots has run.
        if (mLoadoutSlots == null)
        {
            return;
        }

        List<int> slotsDefId = PlayerDataManager.Instance.GetEquippedEdcArrayDefIds();

        for (int i = 0; i < slotsDefId.Count; i++)
        {
            if ((slotsDefId[i] == -1) || (i >= PlayerDataManager.Instance.NumberOfUnlockedEdcArraySlots()))
            {
                mLoadoutSlots[i].SetEdcArrayDef(null);
            }
            else
            {
                mLoadoutSlots[i].SetEdcArrayDef(DefDataManager.Instance.GetEdcArrayDef(slotsDefId[i]));
            }
        }
    }


    /// <summary>
    /// A tap on a filled slot either completes a pending swap or selects that slot's array in the
    /// list; taps on locked and empty slots do nothing.
    /// </summary>
    private void EdcArrayButtonClicked(tk2dUIItem obj)
    {
        EdcArrayButtonOperations btn = obj.GetComponent<EdcArrayButtonOperations>();

        // do nothing if tapped slot is locked or empty
        if (btn.isLocked)
        {
        }
        else if (btn.isEmpty)
        {
        }
        else
        {
            if (mWaitingForSwapClick)
            {
                SoundEffect.Play("edc_array_equip");

                // The array chosen earlier replaces whatever is in the tapped slot's index, and
                // then the swap state, overlay and tooltip are cleared.
                PlayerDataManager.Instance.EquipEdcArrayInSlot(mEdcArrayDataToSwapIn.edcArrayDefId, btn.index);
                mEdcArrayDataToSwapIn = null;
                mWaitingForSwapClick = false;
                mDarknessOverlay.gameObject.SetActive(false);
                swapTooltip.SetActive(false);
                UpdateLoadoutSlots();

                // The array swapped in came from the selected list item, so the button switches to
                // Unequip.
                buttonEquipLabel.text = Localization.Get("ButtonUnequip");
            }
            else
            {
                // Selects by the slot's definition id and scrolls the list to that array.
                SetSelectedArray(obj.GetComponent<EdcArrayButtonOperations>().edcArrayDef.defId);
                EnsureFullyVisible(mSelectedListItem, AUTO_SCROLL_TWEEN_DURATION);

                SoundEffect.Play("ui_button_click_array_selected");
            }
        }
    }

    /// <summary>
    /// Only one auto scroll runs at a time: the previous tween is killed first, and the swipe
    /// velocity is set to zero so that a swipe still in motion does not fight the tween.
    /// </summary>
    private void TweenScroll(float scrollPosition, float tweenDuration)
    {
        // kill auto scroll before starting a new one
        if (mAutoScrollTween != null)
        {
            mAutoScrollTween.Kill(false);
        }

        manualScrollableArea.swipeCurrVelocity = 0f; // if manual scrolling is currently tweening, stop
        // Tweens the content container's local X to the target; SetAutoKill(false) keeps the tween
        // alive after it finishes, so the stored reference stays valid for a later Kill.
        mAutoScrollTween = manualScrollableArea.contentContainer.transform.DOLocalMoveX(scrollPosition,
                                                                                        tweenDuration).SetAutoKill(false);
    }


    /// <summary>
    /// Sets the equip button label from the selected array's equipped state.
    /// </summary>
    private void UpdateEquipButton()
    {
        if (mSelectedListItem.edcArrayData.isEquipped)
        {
            buttonEquipLabel.text = Localization.Get("ButtonUnequip");
        }
        else
        {
            buttonEquipLabel.text = Localization.Get("ButtonEquip");
        }
    }


    /// <summary>
    /// The data must be a PopupDataArrayLoadOut, because the cast result is dereferenced directly.
    /// </summary>
    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);
        PopupDataArrayLoadOut data = dialogData as PopupDataArrayLoadOut;

        headingLabel.text = Localization.Get("PopupArrayLoadOutTitle");
        mOnButtonCloseClicked = data.buttonCloseClicked;
    }

    /// <summary>
    /// Before closing, the loadout is compacted so that no empty slot sits between equipped arrays,
    /// then saved; the caller's callback runs before the popup is dismissed.
    /// </summary>
    private void ButtonCloseClicked()
    {
        PlayerDataManager.Instance.EnsureNoEmptySlotsBetweenEquippedArrays();
        PlayerDataManager.Instance.SaveData();

        if (mOnButtonCloseClicked != null)
        {
            mOnButtonCloseClicked();
        }

        PopupManager.Instance.DismissPopup();
    }


    private void ButtonUpgradeClicked()
    {
        // Opens the upgrade popup for the selected array through ShowPopupOnStack.
        PopupDataArrayUpgrade data = new PopupDataArrayUpgrade(mSelectedListItem.edcArrayDefId, null);
        PopupManager.Instance.ShowPopupOnStack<PopupArrayUpgrade>(data, true, 0.9f);
    }


    /// <summary>
    /// Moves the highlight to the list item with the given def id and refreshes the model, the
    /// equip label and the details. If no item matches, the old item loses its highlight but stays
    /// in mSelectedListItem.
    /// </summary>
    private void SetSelectedArray(int edcArrayDefId)
    {
        // unselect currently selected list item
        if (mSelectedListItem != null)
        {
            mSelectedListItem.SetSelected(false);
        }

        // loop through the list items, find the one that contains the clicked array
        foreach (ArrayLoadoutListItem listItem in mArrayListItems)
        {
            if (listItem.edcArrayDefId == edcArrayDefId)
            {
                listItem.SetSelected(true);
                mSelectedListItem = listItem;
                break;
            }
        }
        // All three read mSelectedListItem, so they must run after it has been updated.
        UpdateArrayModel();
        UpdateEquipButton();
        UpdateArrayDetails();
    }

    private void UpdateUpgradeButton()
    {
        // The upgrade button appears only once the match with def 1 is complete.
        if (DefDataManager.Instance.GetMatchDef(1).matchData.isComplete)
        {
            buttonUpgrade.gameObject.SetActive(true);

            // The hint plays only while the upgrade tutorial is unfinished and nanos exceed 125:
            // 126 plays it and 125 stops it.
            if (!PlayerDataManager.Instance.FlagIsSet(FlagType.TUTORIAL_UPGRADE_ARRAY_COMPLETE)
                && (PlayerDataManager.Instance.curNanos > 125))
            {
                upgradeButtonParticleSystem.Play();
            }
            else
            {
                upgradeButtonParticleSystem.Stop();
            }
        }
        else
        {
            buttonUpgrade.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Unlocked arrays show the equip button, the upgrade rules, the name, the cost and the
    /// details. Locked arrays hide equip and upgrade; when purchases are available they show the
    /// unlock button with the real name and description, otherwise generic locked text. In both
    /// locked cases the cost is blanked.
    /// </summary>
    private void UpdateArrayDetails()
    {
        if (mSelectedListItem.edcArrayData.isUnlocked)
        {
            buttonEquip.gameObject.SetActive(true);
            buttonUnlockWithIap.gameObject.SetActive(false);
            UpdateUpgradeButton();

            DefEdcArray.EdcArrayDetails details = DefEdcArray.GetDetails(mSelectedListItem.edcArrayDefId);

            arrayDetailsNameLabel.text = details.name;
            arrayDetailsCostLabel.text = mSelectedListItem.edcArrayDef.costString;
            // For a description D and stats S1 and S2, the text becomes D, a blank line, then S1
            // and S2 each on its own line.
            string detailsText = details.description + "\n\n";
            for (int i = 0; i < details.stats.Count; ++i)
            {
                detailsText += details.stats[i];
                detailsText += "\n";
            }
            arrayDetailsDetaillabel.text = detailsText;
        }
        else
        {
            buttonEquip.gameObject.SetActive(false);
            buttonUpgrade.gameObject.SetActive(false);

            if (IapManager.Instance.purchasesAvailable)
            {
                buttonUnlockWithIap.gameObject.SetActive(true);

                DefEdcArray.EdcArrayDetails details = DefEdcArray.GetDetails(mSelectedListItem.edcArrayDefId);
                arrayDetailsNameLabel.text = details.name;
                arrayDetailsDetaillabel.text = details.description;
            }
            else
            {
                buttonUnlockWithIap.gameObject.SetActive(false);
                arrayDetailsNameLabel.text = Localization.Get("EdcArrayName_Locked");
                arrayDetailsDetaillabel.text = Localization.Get("EdcArrayDetails_Locked");
            }

            arrayDetailsCostLabel.text = string.Empty;
        }
    }


    /// <summary>
    /// Replaces the model under arrayModelContainer: the first LoadoutEdcArray found among its
    /// children is destroyed and a new one is instantiated.
    /// </summary>
    private void UpdateArrayModel()
    {
        LoadoutEdcArray currentModel = arrayModelContainer.GetComponentInChildren<LoadoutEdcArray>();

        if (currentModel != null)
        {
            // Destroy is deferred to the end of the frame, so the old model exists briefly beside
            // the new one.
            Destroy(currentModel.gameObject);
        }

        GameObject newModel;

        if (mSelectedListItem.edcArrayData.isUnlocked)
        {
            // Unlocked arrays use the model indexed by their def id, and locked ones use entry 0.
            newModel = arrayModelContainer.InstantiateAsChild(Operations.Instance.edcArrayModels[mSelectedListItem.edcArrayDef.defId]);
        }
        else
        {
            newModel = arrayModelContainer.InstantiateAsChild(Operations.Instance.edcArrayModels[0]);
        }

        // Applied after instantiation so that the new model's objects are included.
        arrayModelContainer.gameObject.SetLayerRecursively(MatchLayers.twoDGui);
        // Aligns the model's world rotation with its container.
        newModel.transform.rotation = newModel.transform.parent.rotation;
    }


    /// <summary>
    /// Toggles the selected array: it equips into the first empty slot, enters swap mode when no
    /// slot is free, or unequips. The label and slots are refreshed afterwards in every case.
    /// </summary>
    private void ButtonEquipClicked()
    {
        bool shouldEquip = !mSelectedListItem.edcArrayData.isEquipped;
        int slotIndex = -1;

        if (shouldEquip)
        {
            // done with tutorial
            if (!PlayerDataManager.Instance.FlagIsSet(FlagType.TUTORIAL_EQUIP_ARRAY_COMPLETE))
            {
                PlayerDataManager.Instance.SetFlag(FlagType.TUTORIAL_EQUIP_ARRAY_COMPLETE);
                equipButtonParticleSystem.Stop();
            }

            slotIndex = PlayerDataManager.Instance.firstEmptyEdcArraySlotIndex;

            if (slotIndex == -1) // no room
            {
                // Remembers the array to place and shows the overlay and tooltip;
                // EdcArrayButtonClicked finishes the equip when a filled slot is tapped, and
                // DarknessOverlayClicked cancels it.
                mWaitingForSwapClick = true;
                mEdcArrayDataToSwapIn = mSelectedListItem.edcArrayData;
                mDarknessOverlay.gameObject.SetActive(true);
                swapTooltip.SetActive(true);
            }
            else
            {
                SoundEffect.Play("edc_array_equip");
                PlayerDataManager.Instance.EquipEdcArrayInSlot(mSelectedListItem.edcArrayDef.defId,
                                                                             slotIndex);
            }
        }
        else // the array is already loaded, figure out what slot it occupies
        {
            SoundEffect.Play("edc_array_unequip");
            slotIndex = PlayerDataManager.Instance.UnequipEdcArray(mSelectedListItem.edcArrayDef.defId);
        }

        UpdateEquipButton();
        UpdateLoadoutSlots();
    }


    /// <summary>
    /// Shows a waiting dialog, moves it and the modal overlay to the swap overlay's depth, then
    /// starts the purchase; PurchaseItemCompletedCb closes the dialog.
    /// </summary>
    private void ButtonUnlockWithIapClicked()
    {
        DialogWaitingForSomething dialog = ModalDialogManager.ShowWaitingForSomethingDialog(Localization.Get("DialogWaitingForInAppPurchase"),
                                                                                            "Waiting for IAP response");
        dialog.transform.SetPositionZ(SWAP_DARKNESS_OVERLAY_Z_POSITION);
        ModalDialogManager.Instance.OverrideDarknessOverlayPositionZ(SWAP_DARKNESS_OVERLAY_Z_POSITION);

        IapManager.Instance.PurchaseItem(mSelectedListItem.edcArrayDef.unibillId, PurchaseItemCompletedCb);
    }


    private void TestPurchase()
    {
        IapManager.Instance.PurchaseItem(mSelectedListItem.edcArrayDef.unibillId, PurchaseItemCompletedCb);
    }


    /// <summary>
    /// Closes the waiting dialog whatever the outcome; on success it reselects the same array so
    /// the model, buttons and details are rebuilt from the array's current data, then refreshes the
    /// list item.
    /// </summary>
    private void PurchaseItemCompletedCb(string itemId, bool success)
    {
        ModalDialogManager.Instance.CloseDialog();

        if (success)
        {
            SetSelectedArray(mSelectedListItem.edcArrayDef.defId);
            mSelectedListItem.Refresh();
        }
    }


    /// <summary>
    /// This function is called when the MonoBehaviour will be destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        // Kills the scroll tween, drops the close callback and destroys the overlay, which is not
        // a child of this popup and would otherwise outlive it.
        base.OnDestroy();

        if (mAutoScrollTween != null)
        {
            mAutoScrollTween.Kill(false);
        }
        mOnButtonCloseClicked = null;

        if (mDarknessOverlay != null)
        {
            Destroy(mDarknessOverlay.gameObject);
        }
    }
}
