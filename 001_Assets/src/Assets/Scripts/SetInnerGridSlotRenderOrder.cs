/*
 * Sets sort order 26 before calling the base OnEnable.
 */
using UnityEngine;

public class SetInnerGridSlotRenderOrder : SetRendererSortingLayerAndSortingOrder
{
	protected override void OnEnable ()
	{
		sortOrder = 26;
		base.OnEnable();
	}
}
