using UnityEngine;

public class BeeAbilityBombardment : BeeAbilityBase
{
	protected override BeeAbilityData GetData() { return BriraVel.DataManager.GetBeeData().Abilities["BOMBARDMENT"]; }

	protected override void OnUse(BeeBase bee)
	{
		Vector3 position = bee.Transform.position;
		var beeCtrl = bee.GetComponent<BeeController>();

		// Without a controller the bee's own position is kept.
		if (beeCtrl != null)
		{
			if (beeCtrl.Weapon != null && beeCtrl.Weapon.FiringPoint != null)
			{
				position = beeCtrl.Weapon.FiringPoint.position;
			}
			else
			{
				position = beeCtrl.WeaponAnchor.position;
			}
		}

		// Four missiles fan out from -12 to +12 degrees in 8-degree steps: index 0 gets -12, index
		// 3 gets +12.
		for (int i = 0; i < 4; i++)
		{
			CreateBullet(position, beeCtrl, i);
		}
	}

	private void CreateBullet(Vector3 position, BeeController beeCtrl, int bulletIndex)
	{
		var projectile = getProjectile(position, beeCtrl, bulletIndex);
		// Without a weapon the missiles hit the flies and their shots, as the bee's weapons do.
		projectile.Setup(null, beeCtrl != null && beeCtrl.Weapon != null ? beeCtrl.Weapon.TargetMask : (LayerMask)LayerMask.GetMask("Fly", "Projectile"), data.Damage, 5, data.Lifetime, false);
	}

	private ProjectileMissile getProjectile(Vector3 position, BeeController beeCtrl, int bulletIndex)
	{
		// Each missile spawns within 0.2 units of the start point, so the four missiles never
		// share one exact spawn spot. Without a weapon's firing point the fan is centred straight
		// ahead.
		return PoolingSystem.Instance.Get<ProjectileMissile>("Battle/BeeWeapons/MissileBombardment",
			position + (Vector3)Random.insideUnitCircle * 0.2f,
			(beeCtrl != null && beeCtrl.Weapon != null && beeCtrl.Weapon.FiringPoint != null ? beeCtrl.Weapon.FiringPoint.rotation : Quaternion.identity) * Quaternion.Euler(0, 0, -12 + 8 * bulletIndex));
	}
}
