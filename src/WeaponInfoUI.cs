using UnityEngine;
using BriraVel;

/// <summary>
/// Shows one weapon: its picture, name and level. The info texts take infoAlpha and the picture
/// weaponAlpha.
/// </summary>
public class WeaponInfoUI : MonoBehaviour
{
	public tk2dBaseSprite WeaponSprite;
	public tk2dTextMesh Name;
	public tk2dTextMesh Level;

	public virtual void UpdateGUI(WeaponStats stats, float infoAlpha, float weaponAlpha = 1f)
	{
		if (WeaponSprite != null)
		{
			WeaponSprite.SetSprite(stats.GetSpriteName());
			WeaponSprite.SetColor(WeaponSprite.color.CopyColor(a: weaponAlpha));
		}

		if (Name != null)
		{
			Name.text = stats.GetWeaponName();
			Name.color = Name.color.CopyColor(a: infoAlpha);
		}

		// Levels are zero-based and shown one-based.
		if (Level != null)
		{
			Level.text = (stats.GetFixedLevel() + 1).ToString();
			Level.color = Level.color.CopyColor(a: infoAlpha);
		}
	}
}
