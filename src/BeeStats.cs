/*
 * Bee upgrade stats tied to a hive level. The hive level caps the bee level, the bee level picks
 * the honey output from bee data, and bee levels 2 to 6 map to a weapon name and sprite.
 */
using UnityEngine;
using BriraVel;

public class BeeStats : UpgradeableStats {
	public int HiveLevel = -1;

	/// <summary>
	/// Stores the hive level before asking the base class for the level, so GetMaxLevel already
	/// sees the new cap.
	/// </summary>
	public int GetFixedLevel(int hiveLevel) {
		this.HiveLevel = hiveLevel;
		return this.GetFixedLevel();
	}

	public override int GetMaxLevel ()
	{
		// One above the hive level, but never past the last HoneyProduction index: hive 2 with 8
		// entries gives 3, hive 6 gives 7, and the unset -1 gives 0.
		return Mathf.Min(HiveLevel + 1, DataManager.GetBeeData().HoneyProduction.Length - 1);
	}
	
	public int GetProductionRate()
	{
		if(HiveLevel == -1) {
			// Only logs; the lookup still runs with the cap computed from -1.
			Debug.LogError("HiveLevel is -1. GetProductionRate() should never be called if HiveLevel is not set");
		}
		
		return Utility.ArrayGet(DataManager.GetBeeData().HoneyProduction, this.GetFixedLevel());
	}
	
	public string GetWeaponName(int beeLevel = -1)
	{
		// A beeLevel of -1 means use the current fixed level; levels outside 2..6 give "-" here
		// and null from GetWeaponSpriteName.
		if (beeLevel == -1)
			beeLevel = this.GetFixedLevel();
		switch (beeLevel) {
		case 2:

		return Localizator.Format("MachineGun", Localizator.FormattingStyle.CAPITALIZE) ;
		case 3:
		return Localizator.Format("Sniper", Localizator.FormattingStyle.CAPITALIZE) ;
		case 4:
		return Localizator.Format("Flamethrower", Localizator.FormattingStyle.CAPITALIZE) ;
		case 5:
		return Localizator.Format("Minigun", Localizator.FormattingStyle.CAPITALIZE) ;
		case 6:
		return Localizator.Format("RocketLauncher", Localizator.FormattingStyle.CAPITALIZE) ;
		default :
			return "-";
			
		}
	}

	public string GetWeaponSpriteName(int beeLevel = -1)
	{
		if (beeLevel == -1)
			beeLevel = this.GetFixedLevel();
		switch (beeLevel) {
		case 2:
			return "bee_weapon_machine_gun" ;
		case 3:
			return "bee_weapon_sniper_rifle";
		case 4:
			return "bee_weapon_flamethrower";
		case 5:
			return "bee_weapon_minigun";
		case 6:
			return "bee_weapon_rocket_launcher";
		default :
			return null;
			
		}
	}
	
}
