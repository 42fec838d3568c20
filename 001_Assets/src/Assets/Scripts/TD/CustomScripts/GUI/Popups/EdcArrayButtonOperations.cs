/*
 * Shows one loadout slot on the operations screen in one of three looks: locked, empty, or filled
 * with an array's colour, cost, name and icon. Init sets the slot index and an optional array, and
 * SetEdcArrayDef swaps the array; both redraw immediately. Whether the slot is locked is decided
 * from the index against the player's unlocked slot count each time it is read.
 */
using UnityEngine;

#pragma warning disable 649 // Never assigned to warning

public class EdcArrayButtonOperations : GuiButton {
    public int index { get; private set; }
    public DefEdcArray edcArrayDef { get; private set; }

    public tk2dBaseSprite upSprite;
    public tk2dBaseSprite downSprite;
    public tk2dBaseSprite selectedSprite;
    public tk2dBaseSprite colorOverlaySprite;
    public tk2dBaseSprite iconSprite;

    public tk2dTextMesh costLabel;
    public tk2dTextMesh nameLabel;
    public tk2dUIUpDownButton upDownButton;

    public void Init(int index, DefEdcArray edcArrayDef = null) {
        this.index = index;
        this.edcArrayDef = edcArrayDef;

        UpdateUI();
    }

    public void SetEdcArrayDef(DefEdcArray edcArrayDef) {
        this.edcArrayDef = edcArrayDef;
        UpdateUI();
    }

    public void IsButton(bool isButton) {
        // Toggles the first collider found on this object or its children, so the slot stops or
        // starts taking clicks.
        GetComponentInChildren<Collider>().enabled = isButton;
    }

    public float GetWidth() {
        return upSprite.GetWidth();
    }

    public bool isLocked {
        get {
            // Indices are zero-based. With 3 unlocked slots, indices 0 to 2 are open and index 3
            // or higher is locked.
            return index >= Singleton<PlayerDataManager>.Instance.NumberOfUnlockedEdcArraySlots();
        }
    }

    public bool isEmpty{
        get {
            return edcArrayDef == null;
        }
    }

    void UpdateUI() {
        // Locked is tested before empty, so a locked slot shows the locked art even if an array is
        // assigned.
        if (isLocked) {
            // Sprite ids are looked up by name in selectedSprite's collection and applied to all
            // three state sprites.
            upSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot_locked"));
            downSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot_locked"));
            selectedSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot_locked"));
            colorOverlaySprite.gameObject.SetActive(false);
            costLabel.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(false);
            iconSprite.gameObject.SetActive(false);
        } else if (isEmpty) {
            upSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot"));
            downSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot"));
            selectedSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot"));
            colorOverlaySprite.gameObject.SetActive(false);
            costLabel.gameObject.SetActive(false);
            nameLabel.gameObject.SetActive(false);
            iconSprite.gameObject.SetActive(false);
        } else {
            upSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot"));
            downSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot"));
            selectedSprite.SetSprite(selectedSprite.GetSpriteIdByName("array_loadout_slot"));
            colorOverlaySprite.gameObject.SetActive(true);
            costLabel.gameObject.SetActive(true);
            nameLabel.gameObject.SetActive(true);
            iconSprite.gameObject.SetActive(true);

            colorOverlaySprite.color = edcArrayDef.isOffensive ? MatchColors.ArrayLoadoutOffensive : MatchColors.ArrayLoadoutDefensive;
            costLabel.text = edcArrayDef.cost.ToString();
            nameLabel.text = edcArrayDef.name;
            // The icon id is looked up in iconSprite's own collection, using the array's small
            // icon name.
            iconSprite.spriteId = iconSprite.GetSpriteIdByName(edcArrayDef.smallIconName);
        }
    }
}
