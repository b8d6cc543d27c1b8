/*
 * Launches pooled missiles from a jittered firing point, turned by a random angle and given damage
 * scaled under BBActive.
 */
using UnityEngine;

public class BeeWeaponRocketLauncher : BeeWeaponBase
{
	protected override BeeWeaponData GetData() { return BriraVel.DataManager.GetBeeData().Weapons["ROCKET_LAUNCHER"]; }

	protected override void OnFire()
	{
		var position = FiringPoint.position + (Vector3)(Random.insideUnitCircle * 0.25f);
		var missile = PoolingSystem.Instance.Get<ProjectileMissile>("Battle/BeeWeapons/Missile", position, FiringPoint.rotation);

		float angleVariance = BriraVelSystem.BBActive ? WeaponData.BB_AngleVariance : WeaponData.AngleVariance;
		// With a variance of 10, the missile turns anywhere from -10 to 10 degrees.
		missile.transform.Rotate2D(Random.Range(-angleVariance, angleVariance));

		float damage = WeaponData.Damage * (BriraVelSystem.BBActive ? WeaponData.BB_DamageModifier : 1f);
		float lifetime = -1;

		missile.Setup(null, TargetMask, damage, 20, lifetime, false);
	}
}
