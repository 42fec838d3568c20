/*
 * Drives one row of the array loadout list. Initialize stores the row's index, its array
 * definition and a click callback, then Refresh draws the row either as an unlocked entry (name,
 * cost, icon, offensive or defensive tint) or as a locked placeholder. Clicks on the row's
 * tk2dUIItem are forwarded to the callback with the row itself, and SetSelected only toggles the
 * highlight sprite and the selected flag.
 */
using System;
using UnityEngine;

public class ArrayLoadoutListItem : MonoBehaviour
{
    public tk2dTextMesh nameLabel;
    public tk2dBaseSprite costSprite;
    public tk2dTextMesh costLabel;
    public tk2dUIItem uiItem;
    public tk2dBaseSprite background;
    public tk2dBaseSprite colorOverlaySprite;
    public tk2dBaseSprite icon;
    public tk2dSprite highlight;
    public bool selected;
    /// <summary>
    /// Assigned in Initialize; ItemClicked invokes it directly, so Initialize has to run before the
    /// row can be clicked.
    /// </summary>
    private Action<ArrayLoadoutListItem> mOnClickCallback;
    private int mLockedBgSpriteId;
    private int mBgSpriteId;
    private DefEdcArray mEdcArrayDef;
    private int mIndex;

    public DefEdcArray edcArrayDef { get { return mEdcArrayDef; } }

    public DataEdcArray edcArrayData { get { return mEdcArrayDef.edcArrayData; } }

    public int edcArrayDefId { get { return mEdcArrayDef.defId; } }

    public int index { get { return mIndex; } }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps one handler attached across enable and
    /// disable cycles.
    /// </summary>
    private void OnEnable()
    {
        uiItem.OnClickUIItem += ItemClicked;
    }

    private void OnDisable()
    {
        uiItem.OnClickUIItem -= ItemClicked;
    }

    /// <summary>
    /// Rewrites only the cost text from the current definition, leaving the sprites and the lock
    /// state as they are.
    /// </summary>
    public void UpdateCost()
    {
        costLabel.text = edcArrayDef.cost.ToString();
    }

    public void Initialize(int index, DefEdcArray edcArrayDef, Action<ArrayLoadoutListItem> onClickCallback)
    {
        mIndex = index;
        mEdcArrayDef = edcArrayDef;
        mOnClickCallback = onClickCallback;

        // Both background sprite ids are looked up once here, so Refresh can switch between them
        // by id; Refresh therefore has to come after these lookups.
        mLockedBgSpriteId = background.GetSpriteIdByName("array_list_item_locked");
        mBgSpriteId = background.GetSpriteIdByName("array_list_item");

        Refresh();

    }
    public void Refresh()
    {
        // Lock state comes from the definition's data. Locked rows hide the cost and icon and show
        // a localized placeholder name instead of the real one.
        if (edcArrayData.isUnlocked)
        {
            background.SetSprite(mBgSpriteId);
            this.costSprite.gameObject.SetActive(true);
            this.costLabel.gameObject.SetActive(true);
            this.icon.gameObject.SetActive(true);

            nameLabel.text = edcArrayDef.name;
            costLabel.text = edcArrayDef.cost.ToString();
            icon.SetSprite(icon.GetSpriteIdByName(mEdcArrayDef.iconName));
            this.colorOverlaySprite.gameObject.SetActive(true);
            if (mEdcArrayDef.isOffensive)
            {
                this.colorOverlaySprite.color = MatchColors.ArrayLoadoutOffensive;
            }
            else
            {
                this.colorOverlaySprite.color = MatchColors.ArrayLoadoutDefensive;
            }
        }
        else
        {

            this.costSprite.gameObject.SetActive(false);
            this.costLabel.gameObject.SetActive(false);
            this.icon.gameObject.SetActive(false);
            nameLabel.text = Localization.Get("EdcArrayName_Locked");
            background.SetSprite(mLockedBgSpriteId);
           this.colorOverlaySprite.gameObject.SetActive(false);
        }
    }


    public void SetSelected(bool selected)
    {
        this.selected = selected;

        if (selected)
        {
            this.highlight.gameObject.SetActive(true);
        }
        else
        {
            this.highlight.gameObject.SetActive(false);
        }
    }

    private void ItemClicked(tk2dUIItem obj)
    {
        mOnClickCallback(this);
    }

}
