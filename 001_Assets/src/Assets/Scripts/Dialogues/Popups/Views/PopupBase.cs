/*
 * Base popup view that stores its popup data and measures the layout's width and height on every
 * SetData call.
 */
using UnityEngine;

public class PopupBase : GuiBase
{
    public tk2dUILayout popupLayout;

    float mPopupWidth;
    float mPopupHeight;

    PopupDataBase mPopupData;

    public float popupWidth{get{return this.mPopupWidth;}}
    public float popupHeight{get{return this.mPopupHeight;}}
    public PopupDataBase popupData{get{return this.mPopupData;}}

    public override void SetData(IGuiData popupData)
    {
        base.SetData(popupData);
        // Data that is not a PopupDataBase leaves popupData null.
        this.mPopupData = popupData as PopupDataBase;

        if(this.popupLayout == null)
            Debug.LogError("{0} - popupLayout must be set!", this.GetType().Name);

        Vector3 maxBounds = this.popupLayout.GetMaxBounds();
        Vector3 minBounds = this.popupLayout.GetMinBounds();

        // Size is the span of the layout bounds: max (300, 200) with min (-300, -200) gives 600 x
        // 400.
        this.mPopupWidth = maxBounds.x - minBounds.x;
        this.mPopupHeight = maxBounds.y - minBounds.y;
    }


}
