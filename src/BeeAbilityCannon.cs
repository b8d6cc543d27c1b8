using UnityEngine;

/// <summary>
/// Fires one SniperCharge bullet that passes through all targets.
/// </summary>
public class BeeAbilityCannon : BeeAbilityBase
{
    protected override BeeAbilityData GetData()
    {
        return BriraVel.DataManager.GetBeeData().Abilities["CANNON"];
    }

    protected override void OnUse(BeeBase bee)
    {
        var position = bee.Transform.position;
        var beeCtrl = bee.GetComponent<BeeController>();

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

        // Offset 2 units ahead and 0.2 down from the firing point, or from the weapon anchor when
        // there is none; without a firing point the bullet flies straight ahead.
        var bullet = PoolingSystem.Instance.Get<BeeWeaponBullet>("Battle/BeeWeapons/SniperCharge",
            position + new Vector3(2f, -0.2f),
            beeCtrl != null && beeCtrl.Weapon != null && beeCtrl.Weapon.FiringPoint != null ? beeCtrl.Weapon.FiringPoint.rotation : Quaternion.identity);

        bullet.Setup(data.VelocityX, data.Damage, 1f, 3f, 1f);

    }
}
