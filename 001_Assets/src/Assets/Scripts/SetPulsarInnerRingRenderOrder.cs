/*
 * Sets sort order 21 before calling the base OnEnable.
 */
using UnityEngine;

public class SetPulsarInnerRingRenderOrder : SetRendererSortingLayerAndSortingOrder
{
	protected override void OnEnable ()
	{
		sortOrder = 21;
		base.OnEnable();
	}
}
