/*
 * Applies the configured sorting layer and order to this object's TrailRenderer once, in Awake.
 */
using UnityEngine;

public class TrailHelper : MonoBehaviour
{
	public string sortingLayer = "Default";
	public int    sortingOrder = 10;

	void Awake()
	{
		var trailRenderer = GetComponent<TrailRenderer>();
		trailRenderer.sortingLayerName = sortingLayer;
		trailRenderer.sortingOrder = sortingOrder;
	}
}
