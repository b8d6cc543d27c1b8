/*
 * Fires pooled flame effects from the firing point, sized and damaged according to
 * BriraVelSystem.BBActive, and runs a looping sound from the start to the end of firing.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class BeeWeaponFlamethrower : BeeWeaponBase
{
	private PlaySoundResult _firingSound;

	public float NormalScale = 1f;
	public float BeemaniaScale = 3f;

	protected override BeeWeaponData GetData() { return BriraVel.DataManager.GetBeeData().Weapons["FLAMETHROWER"]; }

	protected override void OnFire()
	{
		var bullet = PoolingSystem.Instance.Get<RainbowBlastProjectile>("Battle/BeeWeapons/FlamethrowerEffect", FiringPoint.position, GetRandomAngle());

		bullet.GetComponent<SpriteScaler>().ScaleMax = Vector3.one * (BriraVelSystem.BBActive ? BeemaniaScale : NormalScale);

		// Range becomes a travel time: RangeX 6 at velocity 12 gives 0.5, and a velocity near zero
		// falls back to 0.1 instead of being divided by.
		float range = BriraVel.Utility.Approximately(WeaponData.BulletVelocity, 0) ? 0.1f : WeaponData.RangeX / WeaponData.BulletVelocity;
		bullet.Velocity = WeaponData.BulletVelocity;
		bullet.Setup(WeaponData.Damage, BriraVelSystem.BBActive ? WeaponData.BB_DamageModifier : 1, BriraVelSystem.BBActive ? -1 : range, FiringPoint.right);
	}

	protected override void OnFiringStart()
	{
		MasterAudio.PlaySound("FlamethrowerSingle");
		// Only the loop's result is kept, so OnFiringEnd can stop it.
		_firingSound = MasterAudio.PlaySound("FlamethrowerLoop");
	}

	protected override void OnFiringEnd()
	{
		if (_firingSound != null && _firingSound.ActingVariation != null)
		{
			_firingSound.ActingVariation.Stop();
		}
	}
}
