// Stand-in for 2D Toolkit's sprite components (tk2dBaseSprite and its kinds, sprite definition, animator, sprite-from-texture): state only, nothing is drawn.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	tk2dSpriteDefinition _definition;

	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public int SortingOrder;

	/// <summary>The definition of the sprite last set by name; null before the first SetSprite.</summary>
	public tk2dSpriteDefinition CurrentSprite { get { return _definition; } }

	public void SetSprite(string name)
	{
		_definition = new tk2dSpriteDefinition { name = name };
		UpdateMaterial();
	}

	/// <summary>Runs whenever the sprite changes; subclasses may override it.</summary>
	protected virtual void UpdateMaterial()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	/// <summary>Visible part of the sprite in 0..1 sprite space (x, y, width, height).</summary>
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>Name of the clip last played; null before the first Play.</summary>
	public string CurrentClipName { get; private set; }

	public void Play(string name)
	{
		CurrentClipName = name;
	}
}

public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;

	/// <summary>Rebuilds the mesh from texture; nothing is drawn here, so there is nothing to build.</summary>
	public void ForceBuild()
	{
	}
}
