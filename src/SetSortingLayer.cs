/*
 * Once at start, applies the configured sorting layer and order to this object's MeshRenderer, if
 * it has one.
 */
using UnityEngine;

public class SetSortingLayer : MonoBehaviour
{
	private MeshRenderer _mesh;
	public string sorting_layer;
	public int order_in_layer;

    void Start()
    {
		_mesh = GetComponent<MeshRenderer>();
		if (_mesh != null)
		{
			_mesh.sortingLayerName = sorting_layer;
			_mesh.sortingOrder = order_in_layer;
		}
	}
}
