/*
 * Lets the player pick one of PlayerDataManager.NUM_SAVE_SLOTS save slots and offers a
 * restore-purchases button. Start finds each slot child, gives it a zero-based index and a
 * selection callback, and then applies localized text. Choosing a slot activates that save,
 * records the choice, saves, runs the caller's callback and dismisses the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupChooseSaveFile : PopupBase
{
    public tk2dUIItem restorePurchasesButton;

    PopupDataChooseSaveFile mPopupData;
    List<SaveFileSlot> mSaveFileSlots;
    public tk2dTextMesh headingLabel;

    void Start()
    {
        mSaveFileSlots = new List<SaveFileSlot>();

        for (int i = 1; i <= PlayerDataManager.NUM_SAVE_SLOTS; i++)
        {
            // Child names count from 1 ("Bg/SaveSlot1" onward), but slots are initialized with
            // index i - 1, so the first slot is index 0.
            Transform slotTransform = transform.FindChild("Bg/SaveSlot" + i);
            SaveFileSlot saveFileSlot = slotTransform.GetComponent<SaveFileSlot>();
            saveFileSlot.Initialize(i - 1, SaveFileSelected);
            mSaveFileSlots.Add(saveFileSlot);
        }
        LanguageChanged();
    }

    void OnEnable()
    {
        restorePurchasesButton.OnClick += RestorePurchasesClicked;
    }

    void OnDisable()
    {
        restorePurchasesButton.OnClick -= RestorePurchasesClicked;
    }

    public override void SetData(IGuiData popupData)
    {
        base.SetData(popupData);

        // Holds the caller's callback. SaveFileSelected reads it, so SetData must run before any
        // slot is chosen.
        mPopupData = popupData as PopupDataChooseSaveFile;
    }

    void RestorePurchasesClicked()
    {
        Session.Log("Restore purchases clicked");

        ModalDialogManager.ShowWaitingForSomethingDialog(Localization.Get("DialogWaitingForRestorePurchases"), "Waiting for restore purchases");

        Singleton<IapManager>.Instance.RestorePurchases(OnPurchasesRestored);
    }

    void OnPurchasesRestored(bool success)
    {
        // The waiting dialog is closed whether the restore succeeded or failed; the result is only
        // logged.
        Singleton<ModalDialogManager>.Instance.CloseDialog();

        Session.Log(string.Format("Purchases restored. Successful? {0}", success));
    }

    /// <summary>
    /// The active save is switched first so that the achievement check, the flag and the final
    /// SaveData all apply to the chosen slot.
    /// </summary>
    public static void ProcessSaveFileSelected(int saveSlotIndex)
    {
        Singleton<PlayerDataManager>.Instance.SetActiveGameSave(saveSlotIndex);

        Singleton<AnalyticsManager>.Instance.UnityLogFunnelEvent("SaveFileSelected", -1);

        Singleton<PlayerDataManager>.Instance.CheckAddedAchievements();
        Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.SAVE_FILE_HAS_BEEN_USED);

        Singleton<PlayerDataManager>.Instance.SaveData();
    }

    void SaveFileSelected(int saveSlotIndex)
    {
        ProcessSaveFileSelected(saveSlotIndex);

        if (mPopupData.saveFileSelected != null)
        {
            mPopupData.saveFileSelected();
        }

        Singleton<PopupManager>.Instance.DismissPopup();
    }

    /// <summary>
    /// Iterates mSaveFileSlots, so it can only run after Start has built that list.
    /// </summary>
    public void LanguageChanged()
    {
        foreach (SaveFileSlot saveSlot in mSaveFileSlots)
        {
            CheckAndSetTextMesh(saveSlot.resetSaveSlotButton.transform, Localization.Get("Reset"));
            CheckAndSetTextMesh(saveSlot.slotUnused.transform, Localization.Get("ButtonNewGame"));
        }

        headingLabel.text = Localization.Get("ChooseSaveSlot");
        CheckAndSetTextMesh(restorePurchasesButton.transform, Localization.Get("ButtonRestorePurchases"));
    }

    /// <summary>
    /// Items without a tk2dTextMesh child are skipped and left unchanged.
    /// </summary>
    void CheckAndSetTextMesh(Transform item, string newString)
    {
        tk2dTextMesh textMesh = item.GetComponentInChildren<tk2dTextMesh>();
        if (textMesh != null)
        {
            textMesh.text = newString;
        }
    }
}
