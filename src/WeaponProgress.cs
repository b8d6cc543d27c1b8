/// <summary>
/// Holds the stats of four weapon kinds, hands one out by WeaponType, and tells whether two
/// progress sets differ in their levels.
/// </summary>
public class WeaponProgress
{
    public MeleeWeaponStats Melee;
    public AutomaticWeaponStats Automatic;
    public ExplosiveWeaponStats Explosive;
    public PenetratingWeaponStats Penetrating;

    public WeaponProgress()
    {
        Melee = new MeleeWeaponStats();
        Melee.Unlocked = true;

        Automatic = new AutomaticWeaponStats();
        Automatic.Unlocked = true;

        Penetrating = new PenetratingWeaponStats();
        Penetrating.Unlocked = true;

        // Melee, automatic and penetrating start unlocked, while explosive keeps the Unlocked
        // value its stats class gives it.
        Explosive = new ExplosiveWeaponStats();
    }

    public WeaponStats GetWeaponStatsByType(WeaponType type)
    {
        switch (type)
        {
            case WeaponType.MELEE:
                return Melee;
            case WeaponType.AUTOMATIC:
                return Automatic;
            case WeaponType.EXPLOSIVE:
                return Explosive;
            case WeaponType.PENETRATING:
                return Penetrating;
            default:
                // Any other WeaponType yields null, so callers must check the result.
                return null;
        }
    }

    /// <summary>
    /// Returns true at the first weapon whose levels differ; neither argument may be null, since
    /// their fields are read directly.
    /// </summary>
    public static bool IsDifferent(WeaponProgress a, WeaponProgress b)
    {
        if (IsDifferentWeapon(a.Melee, b.Melee)) return true;
        else if (IsDifferentWeapon(a.Automatic, b.Automatic)) return true;
        else if (IsDifferentWeapon(a.Penetrating, b.Penetrating)) return true;
        else if (IsDifferentWeapon(a.Explosive, b.Explosive)) return true;
        return false;
    }

    private static bool IsDifferentWeapon(WeaponStats a, WeaponStats b)
    {
        // Only the overall, damage, rounds and reload levels are compared.
        if (a.CurrentLevel != b.CurrentLevel) return true;
        else if (a.DamageLevel != b.DamageLevel) return true;
        else if (a.RoundsLevel != b.RoundsLevel) return true;
        else if (a.ReloadLevel != b.ReloadLevel) return true;
        return false;
    }
}
