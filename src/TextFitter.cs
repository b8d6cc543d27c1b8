/*
 * Scales a tk2d text mesh so its estimated bounds fit inside MaxBounds, capped by MaxScale, and
 * recomputes only when the text changes.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dTextMesh))]
[ExecuteInEditMode]
public class TextFitter : MonoBehaviour
{
	public      Vector2  MaxBounds;
	public      Vector2  MaxScale = Vector2.one;
	public new TextAnchor anchor  = TextAnchor.MiddleCenter;

	string _prevText = null;

	void Update()
	{
		var text = GetComponent<tk2dTextMesh>();
		text.anchor = anchor;
		
		if (_prevText == null || _prevText != text.text)
		{
			_prevText = text.text;
			text.scale = Vector3.one;

			var bounds     = text.GetEstimatedMeshBoundsForString(text.text);
			var localScale = transform.localScale;

			// A zero extent or scale would divide by zero, so the text stays at scale one.
			if (bounds.extents.x == 0f || bounds.extents.y == 0f
				|| localScale.x == 0f || localScale.y == 0f)
			{
				return;
			}

			// Extents are half sizes, hence 0.5: MaxBounds.x 4, extents.x 1 and localScale.x 1
			// give 2, which MaxScale.x 1 caps to 1; the smaller axis sets the uniform scale.
			var maxScaleX = Mathf.Min(MaxScale.x, MaxBounds.x / bounds.extents.x * 0.5f / localScale.x);
			var maxScaleY = Mathf.Min(MaxScale.y, MaxBounds.y / bounds.extents.y * 0.5f / localScale.y);

			text.scale = Vector3.one * Mathf.Min(maxScaleX, maxScaleY);
		}
	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position, MaxBounds);
	}
}
