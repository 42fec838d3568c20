/*
 * Shows one array definition in the loadout UI as a name label and an icon sprite, both looked up
 * from the definition data by edcArrayDefId. The lookup happens in LocateObjects and the label and
 * icon are filled in Start, while SetEdcArrayDefId repeats both steps at once for a new id.
 */
using UnityEngine;

public class ArrayLoadoutItem : GuiBase
{
    public tk2dUIToggleButton toggleButton;
    public tk2dTextMesh nameLabel;
    public tk2dSprite icon;
    public int edcArrayDefId;

    private DefEdcArray mEdcArrayDef;

    protected override void LocateObjects()
    {
        base.LocateObjects();
        mEdcArrayDef = Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayDefId);
    }

    private void Start()
    {
        nameLabel.text = mEdcArrayDef.name;
        icon.spriteId = icon.GetSpriteIdByName(mEdcArrayDef.iconName);
    }

    public void SetEdcArrayDefId(int newEdcArrayDefId)
    {
        edcArrayDefId = newEdcArrayDefId;
        mEdcArrayDef = Singleton<DefDataManager>.Instance.GetEdcArrayDef(edcArrayDefId);
        nameLabel.text = mEdcArrayDef.name;
        icon.spriteId = icon.GetSpriteIdByName(mEdcArrayDef.iconName);
    }

    public DefEdcArray edcArrayDef { get { return mEdcArrayDef; } }

    public DataEdcArray edcArrayData { get { return mEdcArrayDef.edcArrayData; } }

    /// <summary>
    /// Overrides without calling base.OnDestroy.
    /// </summary>
    protected override void OnDestroy()
    {
        // Intentionally do nothing
    }

}
