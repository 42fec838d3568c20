/*
 * Shows the upgrade screen for one unlocked array: its name, cost, stats, icon and 3D model, three
 * upgrade slots, and the player's nanos balance. SetData loads the chosen array through
 * SetEdcArrayDefId and then caches the sorted unlocked arrays. The left and right buttons and the
 * arrow keys step through that cached list, and each step reloads every view for the newly
 * selected array. Upgrade and reset clicks change the array's upgrade state and then refresh the
 * slots and the details text. Nanos changes reported by PlayerDataManager animate the balance
 * label.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PopupArrayUpgrade : PopupBase
{
    public tk2dUIItem buttonClose;

    public tk2dTextMesh arrayDetailsNameLabel;
    public tk2dTextMesh arrayDetailsCostLabel;
    public tk2dTextMesh arrayDetailsDetaillabel;
    public tk2dTextMesh nanosLabel;

    /// <summary>
    /// OnEnable and OnDisable wire indices 0 to 2 directly, so this list needs at least three
    /// entries. SetEdcArrayDefId also needs the array's upgrade def list to be at least as long as
    /// this list.
    /// </summary>
    public List<ArrayUpgradeComponent> upgradeComponents;

    DefEdcArray mEdcArrayDef;
    List<DefEdcArrayUpgrade> mEdcArrayUpgradeDefs;
    List<DefEdcArray> mUnlockedEdcArrays;
    /// <summary>
    /// Position of the displayed array in mUnlockedEdcArrays. The arrow handlers move it and wrap
    /// it around the ends.
    /// </summary>
    int mCurUnlockedArrayIndex;

    public GameObject edcArrayButtonPrefab;
    public Transform arrayModelContainer;
    public Transform edcArrayIconTransform;

    public tk2dUIItem leftButton;
    public tk2dUIItem rightButton;

    public Transform upgradeArrayEffectLocation;
    public GameObject upgradeArrayEffectPrefab;

    public tk2dUIItem resetButton;
    public Transform centerPos;

    /// <summary>
    /// Last balance read from PlayerDataManager. OnEnable overwrites it before the first
    /// UpdateNanos, so the first display is immediate and has no tween.
    /// </summary>
    private int currentNanos = Int32.MaxValue;
    /// <summary>
    /// Value actually shown on nanosLabel. It is the tween target while the balance counts down.
    /// </summary>
    private int newNanos = 0;

    /// <summary>
    /// Fraction of the array's total upgrade cost that a reset gives back.
    /// </summary>
    private float REFUND_PERCENT = .75f;
    
    event EventManager.VoidDelegate mOnButtonCloseClicked;

    void OnEnable()
    {
        buttonClose.OnClick += ButtonCloseClicked;
        leftButton.OnClick += LeftButtonClicked;
        rightButton.OnClick += RightButtonClicked;
        resetButton.OnClick += ResetButtonClicked;
        
        upgradeComponents[0].upgradeButton.OnClick += UpgradeButton1Clicked;
        upgradeComponents[1].upgradeButton.OnClick += UpgradeButton2Clicked;
        upgradeComponents[2].upgradeButton.OnClick += UpgradeButton3Clicked;
        
        currentNanos = Singleton<PlayerDataManager>.Instance.curNanos;
        UpdateNanos();

        PlayerDataManager.OnNanosModified += NanosModified;
    }

    void OnDisable()
    {
        PlayerDataManager.OnNanosModified -= NanosModified;
        
        buttonClose.OnClick -= ButtonCloseClicked;
        leftButton.OnClick -= LeftButtonClicked;
        rightButton.OnClick -= RightButtonClicked;
        resetButton.OnClick -= ResetButtonClicked;
        
        upgradeComponents[0].upgradeButton.OnClick -= UpgradeButton1Clicked;
        upgradeComponents[1].upgradeButton.OnClick -= UpgradeButton2Clicked;
        upgradeComponents[2].upgradeButton.OnClick -= UpgradeButton3Clicked;
    }

    void LeftButtonClicked()
    {
        SelectLastArray();
    }
    
    void RightButtonClicked()
    {
        SelectNextArray();
    }

    void ResetButtonClicked()
    {
        // The cast truncates the refund. For example, a total of 130 gives 130 × 0.75 = 97.5,
        // which becomes 97. This value is only for the dialog text; the upgrades are not reset
        // here.
        int totalCost = (int)(mEdcArrayDef.GetTotalEdcArrayUpgradeCost() * REFUND_PERCENT);

        // ResetArrayUpgrades is the callback handed to the dialog, and [nanos] in the localized
        // text is replaced with the refund amount.
        DialogDataTwoButtons dialogData = new DialogDataTwoButtons(Localization.Get("ResetDialogText").Replace("[nanos]", totalCost.ToString()), null, ResetArrayUpgrades, Localization.Get("No"), Localization.Get("Yes"), true);
        dialogData.prefabName = "DialogTwoButtonsThin";

        DialogTwoButtons dialog = Singleton<ModalDialogManager>.Instance.ShowDialog<DialogTwoButtons>("ResetArray", dialogData, true, 0.7f);
        dialog.transform.position = centerPos.position;
        // Sets z to -5 after the move so the dialog sits in front of the popup.
        dialog.transform.SetPositionZ(-5f);
    }

    void ResetArrayUpgrades()
    {
        // The refund is recomputed at confirmation time and read before ResetUpgrades runs.
        int totalCost = (int)(mEdcArrayDef.GetTotalEdcArrayUpgradeCost() * REFUND_PERCENT);

        Singleton<PlayerDataManager>.Instance.AwardNanos(totalCost);

        mEdcArrayDef.ResetUpgrades();
        // Every slot is redrawn because a reset affects all of them.
        foreach (ArrayUpgradeComponent thing in upgradeComponents)
        {
            thing.UpdateUi();
        }

        UpdateArrayDetails();
    }

    void NanosModified(int totalNanos, int delta)
    {
        UpdateNanos();
    }

    /// <summary>
    /// Counts the label down when the balance drops and jumps straight to the new value when it
    /// rises or stays the same. For example, spending 100 from 500 tweens the label linearly from
    /// 500 to 400 over 0.8 seconds, while gaining nanos shows the new total at once.
    /// </summary>
    void UpdateNanos()
    {
        newNanos = currentNanos;

        currentNanos = Singleton<PlayerDataManager>.Instance.curNanos;

        if (currentNanos < newNanos)
        {
            DOTween.To(() => newNanos, x => newNanos = x, currentNanos, .8f)
                .SetAutoKill()
                .SetEase(Ease.Linear)
                .OnUpdate(SetNanosText);
        }
        else
        {
            newNanos = currentNanos;
            SetNanosText();
        }
    }

    void SetNanosText()
    {
        nanosLabel.text = newNanos.ToString();
    }

    protected override void LocateObjects()
    {
        base.LocateObjects();
    }

    protected virtual void Start()
    {
    }

    /// <summary>
    /// Keeps only arrays whose displayOrder is non-zero and that are unlocked, then sorts them. It
    /// needs mEdcArrayDef already set to find the current array's position. If that array is not in
    /// the list, mCurUnlockedArrayIndex keeps its previous value.
    /// </summary>
    void CacheAndSortUnlockedEdcArrays()
    {
        mUnlockedEdcArrays = new List<DefEdcArray>();
        foreach (DefEdcArray def in Singleton<DefDataManager>.Instance.GetEdcArrayDefs())
        {
            if (def.displayOrder != 0)
            {
                if (def.edcArrayData.isUnlocked)
                {
                    mUnlockedEdcArrays.Add(def);
                }
            }
        }

        mUnlockedEdcArrays.Sort(PlayerDataManager.SortEdcArraysByDisplayOrder);

        for (int i = 0; i < mUnlockedEdcArrays.Count; i++)
        {
            if (mUnlockedEdcArrays[i].defId == mEdcArrayDef.defId)
            {
                mCurUnlockedArrayIndex = i;
                break;
            }
        }
    }

    public override void SetData(IGuiData dialogData)
    {
        base.SetData(dialogData);

        PopupDataArrayUpgrade popupData = dialogData as PopupDataArrayUpgrade;

        // Must run before CacheAndSortUnlockedEdcArrays, because the cache looks up
        // mEdcArrayDef.defId.
        SetEdcArrayDefId(popupData.edcArrayDefId);

        // The arrows are hidden when fewer than two arrays are unlocked. The keyboard handlers in
        // Update still call the selectors.
        if (Singleton<PlayerDataManager>.Instance.GetUnlockedEdcArrays().Count < 2)
        {
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);
        }

        CacheAndSortUnlockedEdcArrays();

        mOnButtonCloseClicked = popupData.buttonCloseClicked;
    }

    void SetEdcArrayDefId(int edcArrayDefId)
    {
        mEdcArrayDef = Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayDefId);
        mEdcArrayUpgradeDefs = mEdcArrayDef.GetEdcArrayUpgradeDefs();

        // Pairs slot i with upgrade def i, in list order.
        for (var i = 0; i < upgradeComponents.Count; i++)
        {
            upgradeComponents[i].SetEdcArrayUpgradeDef(mEdcArrayUpgradeDefs[i]);
        }

        UpdateArrayDetails();
        UpdateArrayModel();

    }

    void UpdateArrayDetails()
    {
        DefEdcArray.EdcArrayDetails details = DefEdcArray.GetDetails(mEdcArrayDef.defId);

        arrayDetailsNameLabel.text = details.name;
        arrayDetailsCostLabel.text = mEdcArrayDef.costString;

        // Builds the description, then a blank line, then one stat per line.
        string statsString = "";

        statsString += details.description;
        statsString += "\n\n";

        for (int i = 0; i < details.stats.Count; i++)
        {
            statsString += details.stats[i];
            statsString += "\n";
        }

        UpdateArrayIcon();

        arrayDetailsDetaillabel.text = statsString;
    }

    void UpdateArrayIcon()
    {
        // Removes old icons before adding the new one. Because the search runs before
        // InstantiateAsChild, the new icon is never caught by it.
        EdcArrayIcon[] icons = edcArrayIconTransform.GetComponentsInChildren<EdcArrayIcon>();
        foreach (var icon in icons)
        {
            Destroy(icon.gameObject);
        }

        GameObject iconObject = edcArrayIconTransform.InstantiateAsChild(edcArrayButtonPrefab);

        EdcArrayIcon edcArrayIcon = iconObject.GetComponent<EdcArrayIcon>();
        edcArrayIcon.SetEdcArrayDef(mEdcArrayDef);
    }

    void UpdateArrayModel()
    {
        LoadoutEdcArray arrayModel = arrayModelContainer.GetComponentInChildren<LoadoutEdcArray>();
        if (arrayModel != null)
        {
            Destroy(arrayModel.gameObject);
        }

        GameObject modelObj;

        // Unlocked arrays use the model indexed by their defId. Locked arrays fall back to entry
        // 0.
        if (mEdcArrayDef.edcArrayData.isUnlocked)
        {
            modelObj = arrayModelContainer.InstantiateAsChild(Singleton<Operations>.Instance.edcArrayModels[mEdcArrayDef.defId]);
        }
        else
        {
            //unpowered model
            modelObj = arrayModelContainer.InstantiateAsChild(Singleton<Operations>.Instance.edcArrayModels[0]);
        }

        // Puts the container and all its children, including the new model, on the 2D GUI layer.
        // The new model's rotation is then matched to its parent.
        arrayModelContainer.gameObject.SetLayerRecursively(MatchLayers.twoDGui);
        modelObj.transform.rotation = modelObj.transform.parent.rotation;
    }

    void ButtonCloseClicked()
    {
        // Saves before calling the caller's callback and dismissing the popup.
        Singleton<PlayerDataManager>.Instance.SaveData();
        if (mOnButtonCloseClicked != null)
        {
            mOnButtonCloseClicked();
        }

        Singleton<PopupManager>.Instance.DismissPopup();
    }

    void UpgradeButton1Clicked()
    {
        HandleUpgrade(0);
    }

    void UpgradeButton2Clicked()
    {
        HandleUpgrade(1);
    }

    void UpgradeButton3Clicked()
    {
        HandleUpgrade(2);
    }

    void HandleUpgrade(int index)
    {
        // An unaffordable or blocked purchase shakes the popup for 0.15 s, plays a sound and
        // changes nothing.
        if (upgradeComponents[index].CanPurchase() == false)
        {
            //Can't do it
            transform.DOShakePosition(0.15f, 1f, 10);
            SoundEffect.Play("ui_not_enough_auric");
            return;
        }
        
        SoundEffect.Play("ui_button_click_upgrade");

        GameObject upgradeEffect = upgradeArrayEffectLocation.InstantiateAsChild(upgradeArrayEffectPrefab);
        // Tilts the spawned effect -90 degrees about X.
        upgradeEffect.transform.Rotate(new Vector3(-90f, 0f, 0f));

        upgradeComponents[index].Upgrade();

        //Update the ui stuff
        bool fullyUpgraded = true;
        // Redraws every slot, not only the one bought, and at the same time checks whether all of
        // them are sold out.
        foreach (ArrayUpgradeComponent thing in upgradeComponents)
        {
            thing.UpdateUi();
            
            if (thing.SoldOut() == false)
            {
                fullyUpgraded = false;
            }
        }

        // The fully-upgraded stat goes up by one on each purchase after which every slot reports
        // SoldOut.
        if (fullyUpgraded)
        {
            Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.ARRAYS_FULLY_UPGRADED, 1);
        }
        
        UpdateArrayDetails();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        mOnButtonCloseClicked = null;
    }

    /// <summary>
    /// Steps back with wrap-around: with 3 arrays, index 0 becomes 2. The list must not be empty,
    /// or index -1 would be used.
    /// </summary>
    void SelectLastArray()
    {
        mCurUnlockedArrayIndex--;
        if (mCurUnlockedArrayIndex < 0)
        {
            mCurUnlockedArrayIndex = mUnlockedEdcArrays.Count - 1;
        }

        SetEdcArrayDefId(mUnlockedEdcArrays[mCurUnlockedArrayIndex].defId);
    }

    /// <summary>
    /// Steps forward with wrap-around: with 3 arrays, index 2 becomes 0.
    /// </summary>
    void SelectNextArray()
    {
        mCurUnlockedArrayIndex++;
        if (mCurUnlockedArrayIndex >= mUnlockedEdcArrays.Count)
        {
            mCurUnlockedArrayIndex = 0;
        }

        SetEdcArrayDefId(mUnlockedEdcArrays[mCurUnlockedArrayIndex].defId);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SelectLastArray();
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SelectNextArray();
        }

        else if (Input.GetKeyDown(KeyCode.F8))
        {
            // F8 grants 25 nanos through AwardNanos.
            Singleton<PlayerDataManager>.Instance.AwardNanos(25);
        }
    }
}
