using UnityEngine;
using BriraVel;

/// <summary>
/// A weapon in the shop's weapon carousel. The stats are read from the profile each time, so a
/// profile switch or an upgrade shows at once.
/// </summary>
public class WeaponUpgradeCarouselItem : GUICarouselItem
{
	public WeaponType Type = WeaponType.MELEE;
	public tk2dBaseSprite WeaponSprite;

	public WeaponStats Stats
	{
		get
		{
			WeaponProgress progress = BriraVel.Profile.GetWeaponProgress();
			return progress != null ? progress.GetWeaponStatsByType(Type) : null;
		}
	}

	private void LateUpdate()
	{
		WeaponStats stats = Stats;
		if (WeaponSprite != null && stats != null && BriraVel.DataManager.DataLoaded)
		{
			WeaponSprite.SetSprite(stats.GetSpriteName());
			// Locked weapons are shown dimmed.
			WeaponSprite.SetColor(WeaponSprite.color.CopyColor(a: stats.Unlocked ? 1f : 0.5f));
		}
	}
}
