using System;
using UnityEngine;

/// <summary>
/// Random sprite.
/// </summary>
[ExecuteInEditMode]
public class RandomBeeSprite : MonoBehaviour
{
	/// <summary>
	/// The body sprite.
	/// </summary>
	public tk2dSprite BodySprite;

	/// <summary>
	/// The face sprite.
	/// </summary>
	public tk2dSprite FaceSprite;

	/// <summary>
	/// Sets a random bee sprite (color).
	/// </summary>
	private void OnEnable()
	{
		// The int overload excludes the maximum, so value is 1, 2 or 3.
		int value = UnityEngine.Random.Range(1, 4);

		// Set the body sprite.
		BodySprite.SetSprite("bee_lvl_" + value + "_body");

		// Set the face sprite.
		FaceSprite.SetSprite("bee_lvl_" + value + "_head_look_forward");
	}
}
