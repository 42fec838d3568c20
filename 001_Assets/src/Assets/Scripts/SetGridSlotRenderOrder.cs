/*
 * Sets sort order 24 before calling the base OnEnable.
 */
using UnityEngine;

public class SetGridSlotRenderOrder : SetRendererSortingLayerAndSortingOrder
{
	protected override void OnEnable ()
	{
		sortOrder = 24;
		base.OnEnable();
	}
}
