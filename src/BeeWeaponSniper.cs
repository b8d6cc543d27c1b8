/*
 * Each shot takes a pooled sniper bullet, spawned up to 0.1 units off the firing point at a random
 * angle.
 */
using UnityEngine;

public class BeeWeaponSniper : BeeWeaponBase
{
	protected override BeeWeaponData GetData()
	{
		return BriraVel.DataManager.GetBeeData().Weapons["SNIPER"];
	}

	protected override void OnFire()
	{
		var bullet = PoolingSystem.Instance.Get<BeeWeaponBullet>("Battle/BeeWeapons/SniperBullet",
			FiringPoint.position + (Vector3)(Random.insideUnitCircle * 0.1f), GetRandomAngle());

		// The last two arguments are 1, where the machine gun passes 0.
		bullet.Setup(WeaponData.BulletVelocity, WeaponData.Damage, BriraVelSystem.BBActive ? WeaponData.BB_DamageModifier : 1, 1, 1);
	}
}
