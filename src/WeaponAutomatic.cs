/// <summary>
/// Wraps AutomaticWeaponStats in a WeaponBase and adds no behaviour of its own.
/// </summary>
public class WeaponAutomatic : WeaponBase {
    public WeaponAutomatic(AutomaticWeaponStats stats) : base(stats) {
    }
}
