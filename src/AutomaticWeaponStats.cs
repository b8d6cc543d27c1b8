/*
 * Automatic weapon stats: reports the AUTOMATIC type and builds next-level stats one above the
 * fixed current level.
 */
using BriraVel;
using UnityEngine;

public class AutomaticWeaponStats : WeaponStats
{    
    public override WeaponType GetWeaponType()
    {
        return WeaponType.AUTOMATIC;    
    }

    public override WeaponStats GetNextLevelStats()
    {
        return new AutomaticWeaponStats { CurrentLevel = GetFixedLevel() + 1 };
    }   
}
