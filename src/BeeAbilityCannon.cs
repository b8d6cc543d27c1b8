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
            // This assignment always runs, so the anchor position replaces the firing-point
            // position.
            position = beeCtrl.WeaponAnchor.position;
        }

        // Offset 2 units ahead and 0.2 down from the weapon anchor.
        var bullet = PoolingSystem.Instance.Get<BeeWeaponBullet>("Battle/BeeWeapons/SniperCharge",
            position + new Vector3(2f, -0.2f),
            beeCtrl.Weapon.FiringPoint.rotation);

        bullet.Setup(data.VelocityX, data.Damage, 1f, 3f, 1f);

    }
}
