/*
 * Throws a pooled molotov like the grenade ability, but its callback makes an explosion at the
 * burst point and then fans sixteen flame projectiles around it.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class BeeAbilityMolotov : BeeAbilityBase
{
    protected override BeeAbilityData GetData()
    {
        return BriraVel.DataManager.GetBeeData().Abilities["MOLOTOV"];
    }

    protected override void OnUse(BeeBase bee)
    {
        var proj = PoolingSystem.Instance.Get<ProjectileGrenade>("Battle/BeeWeapons/Molotov", bee.Transform.position);
            var x = data.VelocityX * BriraVel.Profile.AspectRatioFactor;

            proj.Setup(new Vector2(x, data.VelocityY), data.Damage, (tr, exploder, dmg) =>
            {
                exploder.CreateExplosion(tr, dmg, 2f);

                for (var i = 0; i < 16; i++)
                {
                    var rainbow = PoolingSystem.Instance.Get<RainbowBlastProjectile>("Battle/BeeWeapons/FlamethrowerEffect", tr.position, BriraVel.Utility.RandomRotation());
                    rainbow.GetComponent<SpriteScaler>().ScaleMax = Vector3.one * 3f;
                    rainbow.Velocity = 6f;
                    // Steps of 22.5 degrees split a full circle into 16 even directions; each
                    // flame gets a tenth of the explosion damage, so 40 damage gives 4.
                    var rotation = Quaternion.Euler(0f, 0f, i * 22.5f) * Vector3.right;
                    rainbow.Setup(dmg * 0.1f, 1f, 1.5f, rotation );
                }
            }, false);
    }
}
