/*
 * Button list laid out on a circle of the given radius instead of a row.
 */
using UnityEngine;


public class RadialButtonList : ButtonList {

    public float radius;

    public override void SetData(IGuiData guiData)
    {
        // Set before base.SetData, which positions the buttons during its loop.
        radius = (guiData as RadialListData).radius;
        base.SetData(guiData);
    }

    public override void PositionButton(int index, int totalNumber)
    {
        Buttons[index].transform.localPosition = MathHelpers.CirclePoint2D(index, totalNumber, radius);                
    }
}
