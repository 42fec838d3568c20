/*
 * Sets sort order 20 before calling the base OnEnable.
 */
using UnityEngine;

public class SetPulsarOuterRingRenderOrder : SetRendererSortingLayerAndSortingOrder
{
	protected override void OnEnable ()
	{
		sortOrder = 20;
		base.OnEnable();
	}
}
