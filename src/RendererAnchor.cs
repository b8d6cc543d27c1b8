/*
 * Places this object at one of nine points on a renderer's bounds plus Offset, also in edit mode.
 * It snaps on enable and, unless AnchorOnce is set, again in every LateUpdate.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RendererAnchor : MonoBehaviour
{
	public enum AnchorPosition
	{
		UPPER_LEFT,		UPPER_CENTER,	UPPER_RIGHT,
		MIDDLE_LEFT,	MIDDLE_CENTER,	MIDDLE_RIGHT,
		LOWER_LEFT,		LOWER_CENTER,	LOWER_RIGHT
	}
	
	public Renderer AnchorRenderer;
	public AnchorPosition Position = AnchorPosition.MIDDLE_CENTER;
	
	public Vector3 Offset;
	
	public bool AnchorOnce;
	
	private Transform _transform;
	
	void OnEnable()
	{
		// Without a renderer the component disables itself.
		if (AnchorRenderer == null)
		{
			enabled = false;
			return;
		}
		
		if (_transform == null)
		{
			_transform = transform;
		}
		
		SnapToAnchor();
	}
	
	void LateUpdate()
	{
		if (AnchorOnce || AnchorRenderer == null) return;
		
		SnapToAnchor();
	}
	
	void SnapToAnchor()
	{
		// An inactive renderer object gives no bounds, so its transform position is used instead.
		if (!AnchorRenderer.gameObject.activeSelf)
		{
			_transform.position = AnchorRenderer.transform.position + Offset;
			return;
		}
		
		Bounds bounds = AnchorRenderer.bounds;
		Vector3 position = bounds.center;
        // Depth comes from the renderer's transform, not from the bounds centre.
        position.z = AnchorRenderer.transform.position.z;

		// Extents are half sizes: bounds centred at (0,0) with size 4 by 2 put UPPER_LEFT at
		// (-2,1). MIDDLE_CENTER has no case and stays at the centre.
		switch (Position)
		{
			case AnchorPosition.UPPER_LEFT:		position.x -= bounds.extents.x; position.y += bounds.extents.y; break;
			case AnchorPosition.UPPER_CENTER:	position.y += bounds.extents.y; break;
			case AnchorPosition.UPPER_RIGHT:	position += bounds.extents; break;
			case AnchorPosition.MIDDLE_LEFT:	position.x -= bounds.extents.x; break;
			case AnchorPosition.MIDDLE_RIGHT:	position.x += bounds.extents.x; break;
			case AnchorPosition.LOWER_LEFT:		position -= bounds.extents; break;
			case AnchorPosition.LOWER_CENTER:	position.y -= bounds.extents.y; break;
			case AnchorPosition.LOWER_RIGHT: 	position.x += bounds.extents.x; position.y -= bounds.extents.y; break;
		}
		
		position += Offset;
		_transform.position = position;
	}
}
