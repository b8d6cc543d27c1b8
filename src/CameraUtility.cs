/*
 * Builds camera bounds centred on a default position, whose size shrinks as zoom grows past
 * minZoom.
 */
using UnityEngine;

public class CameraUtility
{
	public static Bounds CalculateOrthographicBoundaries(Vector3 defaultPosition, Bounds min, Bounds max, float currentZoom, float minZoom, float maxZoom, float defaultZ = 100f)
	{
		// Example: minZoom 5 gives 1 at zoom 5, 0.5 at zoom 7.5 and 0 at zoom 10.
		float scaleTarget = 1f - (currentZoom - minZoom) / minZoom;
		
		float maxBoundsX = max.extents.x;
		float maxBoundsY = max.extents.y;
		
		float minBoundsX = min.extents.x;
		float minBoundsY = min.extents.y;
		
		float sizeX = Mathf.Abs(maxBoundsX - minBoundsX);
		float sizeY = Mathf.Abs(maxBoundsY - minBoundsY);
		
		sizeX *= scaleTarget;
		sizeY *= scaleTarget;
		
		return new Bounds (defaultPosition, new Vector3 (sizeX, sizeY, defaultZ));
	}
}
