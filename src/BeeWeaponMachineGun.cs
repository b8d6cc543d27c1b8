/*
 * Each shot takes a pooled machine-gun bullet, spawned up to 0.1 units off the firing point at a
 * random angle.
 */
using UnityEngine;

public class BeeWeaponMachineGun : BeeWeaponBase
{
	protected override BeeWeaponData GetData() { return BriraVel.DataManager.GetBeeData().Weapons["MACHINE_GUN"]; }

	protected override void OnFire()
	{
		var bullet = PoolingSystem.Instance.Get<BeeWeaponBullet>("Battle/BeeWeapons/MachineGunBullet",
			FiringPoint.position + (Vector3)(Random.insideUnitCircle * 0.1f), GetRandomAngle());

		// The damage modifier applies only under BBActive.
		bullet.Setup(WeaponData.BulletVelocity, WeaponData.Damage, BriraVelSystem.BBActive ? WeaponData.BB_DamageModifier : 1, 0, 0);
	}
}
