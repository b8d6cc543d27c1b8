/*
 * Fires three pairs of pooled barrage bullets from one spawn point chosen at activation: the
 * weapon's firing point, else the weapon anchor, else the bee's own position when it has no
 * BeeController. Each pair is handed to Loom with a time argument of 0.2 per index, and the two
 * bullets of a pair use that index with opposite signs.
 */
using UnityEngine;

public class BeeAbilityBarrage : BeeAbilityBase
{
    protected override BeeAbilityData GetData()
    {
        return BriraVel.DataManager.GetBeeData().Abilities["BARRAGE"];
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

        // Indices 1 to 3 give time arguments 0.2, 0.4 and 0.6; the position is a struct captured
        // now, so later pairs spawn where the bee was at activation.
        for (var i = 1; i < 4; i++)
        {
            QueueBulletPair(position, beeCtrl, i);
        }

    }

    private void QueueBulletPair(Vector3 position, BeeController beeCtrl, int bulletIndex)
    {
        Loom.QueueOnMainThread(() =>
        {
            CreateBullet(position, beeCtrl, bulletIndex);
        }, bulletIndex * 0.2f);
    }

    private void CreateBullet(Vector3 position, BeeController beeCtrl, int bulletIndex)
    {
        var bullet1 = getProjectile(position, beeCtrl, bulletIndex);
        var bullet2 = getProjectile(position, beeCtrl, -bulletIndex);

        // A penetration ratio of 1 means a hit never releases the bullet, since Random.value never
        // exceeds 1.
        bullet1.Setup(data.VelocityX, data.Damage, 1f, 3f, 1f);
        bullet2.Setup(data.VelocityX, data.Damage, 1f, 3f, 1f);
    }

    private BeeWeaponBullet getProjectile(Vector3 position, BeeController beeCtrl, int bulletIndex)
    {
        // Adds up to 0.2 units of random scatter on top of the vertical step of 0.4 times the
        // index. Without a weapon's firing point the bullets fly straight ahead.
        return PoolingSystem.Instance.Get<BeeWeaponBullet>("Battle/BeeWeapons/MinigunBarrage",
                  position + (Vector3)Random.insideUnitCircle * 0.2f + new Vector3(0f, 0.4f * bulletIndex),
                  beeCtrl != null && beeCtrl.Weapon != null && beeCtrl.Weapon.FiringPoint != null ? beeCtrl.Weapon.FiringPoint.rotation : Quaternion.identity);
    }
}
