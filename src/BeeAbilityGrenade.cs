/// <summary>
/// Throws a pooled grenade from the bee's position with the data's launch velocity, its horizontal
/// part scaled by the profile's aspect ratio factor, and no explosion callback.
/// </summary>
public class BeeAbilityGrenade : BeeAbilityBase
{
    protected override BeeAbilityData GetData()
    {
        return BriraVel.DataManager.GetBeeData().Abilities["GRENADE"];
    }

    protected override void OnUse(BeeBase bee)
    {
        var proj = PoolingSystem.Instance.Get<ProjectileGrenade>("Battle/BeeWeapons/Grenade", bee.Transform.position);
            var x = data.VelocityX * BriraVel.Profile.AspectRatioFactor;

            proj.Setup(new UnityEngine.Vector2(x, data.VelocityY), data.Damage, null, false);
    }
}
