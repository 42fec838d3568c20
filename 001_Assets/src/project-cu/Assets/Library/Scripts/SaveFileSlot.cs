/*
 * UI for one save slot. Initialize stores the slot index and a selection callback, then UpdateUi
 * shows either the used view, with play time, nanos, mission text and slot number, or the unused
 * view. The main button reports the index to the callback. The reset button opens a confirmation
 * dialog whose Yes button resets the slot's data, deletes its map caches and redraws the slot.
 */
using UnityEngine;

public class SaveFileSlot : GuiBase
{
    public GameObject slotUsed;
    public GameObject slotUnused;

    public tk2dUIItem saveSlotButton;
    public tk2dUIItem resetSaveSlotButton;

    public tk2dTextMesh playTimeLabel;
    public tk2dTextMesh nanosLabel;
	public tk2dTextMesh slotLabel;
    public tk2dTextMesh missionLabel;
    public int index { get; private set; }

    private System.Action<int> mOnSaveFileSelectedCallback;

    private void OnEnable()
    {
        saveSlotButton.OnClick += OnSaveSlotClicked;
        resetSaveSlotButton.OnClick += OnResetSaveSlotClicked;
    }

    private void OnDisable()
    {
        saveSlotButton.OnClick -= OnSaveSlotClicked;
        resetSaveSlotButton.OnClick -= OnResetSaveSlotClicked;
    }

    public void Initialize(int index, System.Action<int> onSaveFileSelected)
    {
        this.index = index;
        mOnSaveFileSelectedCallback = onSaveFileSelected;
        UpdateUi();
    }

    private void UpdateUi()
    {
        if (Singleton<PlayerDataManager>.Instance.SaveFileHasBeenUsed(index))
        {
            slotUsed.SetActive(true);
            slotUnused.SetActive(false);

            SaveSlotInfo info = Singleton<PlayerDataManager>.Instance.GetSaveSlotInfo(index);
            playTimeLabel.text = Helpers.FormatTimeHoursMinutesAndSeconds(info.playTime);
            nanosLabel.text = info.nanos.ToString();
            missionLabel.text = info.missionString;
			// Slot numbers are shown from 1, so index 0 reads "#1".
			slotLabel.text = string.Format("#{0}",index+1);
        }
        else
        {
            slotUsed.SetActive(false);
            slotUnused.SetActive(true);
        }
    }

    private void OnSaveSlotClicked()
    {
        Session.Log("Selected save file {0}".Fmt(index));
        // Initialize must have set the callback before this button is clicked.
        mOnSaveFileSelectedCallback(index);
    }

    private void OnResetSaveSlotClicked()
    {
        Session.Log("Clicked reset save file: {0}".Fmt(index));
		// Button one, No, has no callback; button two, Yes, calls ResetSaveSlot.
		DialogDataTwoButtonsRetro dialogData = new DialogDataTwoButtonsRetro(Localization.Get("PopupSaveSlotDeletePrompt"),null,ResetSaveSlot,Localization.Get("ButtonNo"),Localization.Get("ButtonYes"));
		// Shown with the overlay at 0.9 alpha, darker than the 0.7 default.
		Singleton<ModalDialogManager>.Instance.ShowDialog<DialogTwoButtonsRetro>("Confirm Save Slot Reset Dialog", dialogData, true, 0.9f);
    }

    private void ResetSaveSlot()
    {
        Singleton<PlayerDataManager>.Instance.ResetSaveData(index);
        Session.Log("Reset save file: {0}".Fmt(index));
		AreaSelectState.DeleteMapCachesForSaveSlot(index);
        // Redraws from PlayerDataManager so the slot reflects the reset data.
        UpdateUi();
    }
}
