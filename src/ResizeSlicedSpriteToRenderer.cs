using UnityEngine;

/// <summary>
/// Resize a tk2dSlicedSprite based on a renderer's bounds.
/// </summary>
[RequireComponent(typeof(tk2dSlicedSprite))]
[ExecuteInEditMode]
public class ResizeSlicedSpriteToRenderer : MonoBehaviour
{
	/// <summary>
	/// Assign a renderer to determine bounds to resize the sprite to.
	/// </summary>
	public Renderer Renderer;

	/// <summary>
	/// The minimum size.
	/// </summary>
	public Vector2 MinSize;

	/// <summary>
	/// The scale.
	/// </summary>
	public Vector2 Scale = Vector2.one;

	/// <summary>
	/// Clamps the dimensions to int.
	/// </summary>
	public bool ClampDimensionsToInt;

	/// <summary>
	/// The sprite.
	/// </summary>
	private tk2dSlicedSprite _sprite;

	private void Awake()
	{
		_sprite = GetComponent<tk2dSlicedSprite>();

		if (Renderer == null)
		{
			Debug.LogWarning("Missing Renderer from ResizeSlicedSpriteToRenderer.");
		}
	}

	/// <summary>
	/// Runs every frame, and in edit mode too, so the frame keeps following the renderer as its
	/// bounds change.
	/// </summary>
	private void Update()
	{
		if (Renderer == null)
		{
			return;
		}

		Vector2 v2 = _sprite.dimensions;

		// Extents are half the bounds size, so a 4-unit-wide renderer with Scale.x 1 and MinSize.x
		// 2 gives a width of 4.
		v2.x = MinSize.x + Renderer.bounds.extents.x * Scale.x;
		v2.y = MinSize.y + Renderer.bounds.extents.y * Scale.y;

		if(ClampDimensionsToInt)
		{
			v2.x = Mathf.Round(v2.x);
			v2.y = Mathf.Round(v2.y);
		}

		_sprite.dimensions = v2;
	}
}
