using UnityEngine;

/// <summary>
/// The "weapon_unlocked" popup's content: the weapon just unlocked or raised a level.
/// </summary>
public class WeaponUnlockedPopup : MonoBehaviour
{
	public tk2dBaseSprite WeaponSprite;
	public tk2dTextMesh WeaponName;
	public tk2dTextMesh Level;

	public void Setup(WeaponStats stats)
	{
		WeaponSprite.SetSprite(stats.GetSpriteName());
		WeaponName.text = stats.GetWeaponName(Localizator.FormattingStyle.UPPERCASE);
		// Levels are zero-based and shown one-based.
		Level.text = (stats.GetFixedLevel() + 1).ToString();
	}
}
