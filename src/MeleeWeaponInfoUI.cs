/*
 * Adds melee figures to the base weapon info panel: after the base update, it fills whichever text
 * meshes are assigned with tap damage, charge damage and charge time.
 */
using UnityEngine;

public class MeleeWeaponInfoUI : WeaponInfoUI
{
	public tk2dTextMesh TapDamage;
	public tk2dTextMesh ChargeDamage;
	public tk2dTextMesh ChargeTime;


	#region public methods

	public override void UpdateGUI( WeaponStats _stats, float infoAlpha, float weaponAlpha = 1.0f )
	{
		base.UpdateGUI(_stats,infoAlpha,weaponAlpha);
		
		// The cast yields null for non-melee stats, so melee stats are needed whenever any of
		// these meshes is assigned.
		MeleeWeaponStats melee = _stats as MeleeWeaponStats;
		if( TapDamage != null ) {
			TapDamage.text = melee.GetDamage(0).ToString();
		}
		
		if( ChargeDamage != null ) {
			ChargeDamage.text = melee.GetChargeDamage().ToString();
		}
		
		if( ChargeTime != null ) {
			ChargeTime.text = melee.GetChargeTime().ToString() + "s";
		}
	}
	
	#endregion
}
