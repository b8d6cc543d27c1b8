using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's helpers on 2D Toolkit components.
/// </summary>
public static class tk2dExtensions
{
	public static void SetColor(this tk2dBaseSprite sprite, Color color)
	{
		sprite.color = color;
	}

	/// <summary>
	/// Shows the given part (0..1) of the sprite's height. A change smaller than minStep is
	/// skipped, so a bar set every frame is not rebuilt for tiny moves.
	/// </summary>
	public static void SetHeight(this tk2dClippedSprite sprite, float value, float minStep = 0f)
	{
		value = Mathf.Clamp01(value);
		Rect clip = sprite.ClipRect;
		if (minStep > 0f && Mathf.Abs(clip.height - value) < minStep)
			return;

		clip.height = value;
		sprite.ClipRect = clip;
	}

	/// <summary>
	/// Shows the given part (0..1) of the sprite's width, as SetHeight does for the height.
	/// </summary>
	public static void SetWidth(this tk2dClippedSprite sprite, float value, float minStep = 0f)
	{
		value = Mathf.Clamp01(value);
		Rect clip = sprite.ClipRect;
		if (minStep > 0f && Mathf.Abs(clip.width - value) < minStep)
			return;

		clip.width = value;
		sprite.ClipRect = clip;
	}

	/// <summary>
	/// Removes every handler from the item's events.
	/// </summary>
	public static void CleanClickHandlers(this tk2dUIItem item)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
		foreach (EventInfo itemEvent in typeof(tk2dUIItem).GetEvents(flags))
		{
			FieldInfo handlers = typeof(tk2dUIItem).GetField(itemEvent.Name, flags);
			if (handlers != null)
				handlers.SetValue(item, null);
		}
	}
}
