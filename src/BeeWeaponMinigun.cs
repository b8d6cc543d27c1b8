/*
 * Fires pooled bullets from a firing point jittered around its stored rest position, switches the
 * barrel animation by firing state, and loops a sound while firing.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class BeeWeaponMinigun : BeeWeaponBase
{
	private PlaySoundResult _firingSound;
	private Vector3? _defaultFirePosition;

	public tk2dSpriteAnimator BarrelAnimator;

	public string IdleAnimation = "minigun_idle";
	public string FiringAnimation = "minigun_rolling";

	protected override void OnEnable()
	{
		base.OnEnable();
		// Captured only on the first enable, so a point already moved by OnFire is never saved as
		// the rest position.
		if (_defaultFirePosition == null)
			_defaultFirePosition = FiringPoint.localPosition;
	}

	protected override BeeWeaponData GetData() { return BriraVel.DataManager.GetBeeData().Weapons["MINIGUN"]; }

	protected override void OnUpdate()
	{
		BriraVel.Utility.PlayAnimation(BarrelAnimator, IsFiring ? FiringAnimation : IdleAnimation);
	}

	protected override void OnFire()
	{
		// The jitter is rebuilt from the rest position on each shot, up to 0.2 units, so offsets
		// never accumulate.
		FiringPoint.position = transform.TransformPoint(_defaultFirePosition.Value) + (Vector3)(Random.insideUnitCircle * 0.2f);

		var bullet = PoolingSystem.Instance.Get<BeeWeaponBullet>("Battle/BeeWeapons/MinigunBullet",
			FiringPoint.position, GetRandomAngle());

		bullet.Setup(WeaponData.BulletVelocity, WeaponData.Damage, BriraVelSystem.BBActive ? WeaponData.BB_DamageModifier : 1, 0, 0);
	}

	protected override void OnFiringStart()
	{
		_firingSound = MasterAudio.PlaySound("MinigunLoopable");
	}

	protected override void OnFiringEnd()
	{
		if (_firingSound != null && _firingSound.ActingVariation != null)
		{
			_firingSound.ActingVariation.Stop();
		}
	}
}
