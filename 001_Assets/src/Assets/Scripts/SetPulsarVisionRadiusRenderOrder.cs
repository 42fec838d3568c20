/*
 * Sets sort order 22 before calling the base OnEnable.
 */
using UnityEngine;

public class SetPulsarVisionRadiusRenderOrder : SetRendererSortingLayerAndSortingOrder
{
	protected override void OnEnable ()
	{
		sortOrder = 22;
		base.OnEnable();
	}
}
