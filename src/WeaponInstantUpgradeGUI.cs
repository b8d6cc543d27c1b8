/*
 * Shows a weapon's upgrade price and buys the upgrade with currency from the profile inventory.
 * UpdateGUI must run before OnClick_Purchase, since the purchase reads the stats it stores. On
 * success it upgrades, refreshes both upgrade screens, opens the unlock popup, reports analytics
 * and saves the profile; otherwise it opens the shortfall popup.
 */
using UnityEngine;

public class WeaponInstantUpgradeGUI : MonoBehaviour
{

	#region constants

	/// <summary>
	/// Seconds over which the price text counts up to its new value.
	/// </summary>
	private const float _updateTextTime = 0.175f;

	#endregion



	#region public vars

	public tk2dTextMesh Price;
	public WeaponUnlockedPopup UnlockPopup;

	#endregion



	#region private vars

	private WeaponStats _stats;

	#endregion



	#region public methods

	public void UpdateGUI( WeaponStats weaponStats )
	{
		_stats = weaponStats;
		TextUtilities.IncrementNumbers( Price, _stats.GetUpgradePrice(), _updateTextTime, string.Empty, "0", string.Empty );
	}

	public void OnClick_Purchase()
	{
		int price = _stats.GetUpgradePrice();
		int poverty;
		if( BriraVel.Profile.GetInventory().UseCurrency( price, out poverty ) ) {
			_stats.Upgrade();
			WeaponUpgradeGUI.Instance.UpdateGUI( _stats );
			UpdateGUI( _stats );
			PopUpGUIController.Instance.Open( "weapon_unlocked" );
			UnlockPopup.Setup( _stats );
			BriraVel.AnalyticsWrapper.HoneyUsed( price, "weapon_upgrade_level" );
			BriraVel.AnalyticsWrapper.Custom( "WeaponUpgrade_Unlocked",false,
				BriraVel.AnalyticsWrapper.Param("weapon_type", _stats.GetWeaponType().ToString()),
				BriraVel.AnalyticsWrapper.Param("level", _stats.GetFixedLevel()),
				BriraVel.AnalyticsWrapper.Param("level_string", "level_" + _stats.GetFixedLevel() ) );
			BriraVel.Profile.GetInstance().SaveProfile();
		} else {
			PopUpGUIController.Instance.Open( "below_poverty_rate" );
			PovertyPopUp.Instance.SetPovertyRate( poverty, false );
		}
	}

	#endregion
}
