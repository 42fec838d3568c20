/*
 * Base dialog data holding the intro transition type, which defaults to UseDefault.
 */
using UnityEngine;

public class DialogDataBase : GuiDataBase
{
    public UiTransitionType transitionType = UiTransitionType.UseDefault;
}
