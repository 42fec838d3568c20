/*
 * Options shared by all popups: darkness overlay and its alpha, centering (on by default) and
 * transition type.
 */
using UnityEngine;

public class PopupDataBase : GuiDataBase
{
	public bool ShowDarknessOverlay;
	public float DarknessOverlayAlpha;
	public bool CenteredOnScreen = true;
	public UiTransitionType transitionType = UiTransitionType.UseDefault;
}
