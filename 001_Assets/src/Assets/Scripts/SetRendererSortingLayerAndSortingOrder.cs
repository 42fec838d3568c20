using UnityEngine;

public class SetRendererSortingLayerAndSortingOrder : MonoBehaviour
{
	public string sortingLayerName = "Default";
	protected int sortOrder;

	protected virtual void OnEnable()
	{
		Renderer rend = GetComponent<Renderer>();
		if (rend != null)
		{
			rend.sortingLayerName = sortingLayerName;
			rend.sortingOrder = sortOrder;
		}
	}
}
