/*
 * Explosive weapon stats: reports the EXPLOSIVE type and builds next-level stats one above the
 * fixed current level.
 */
using BriraVel;
using UnityEngine;

public class ExplosiveWeaponStats : WeaponStats
{    
    public override WeaponType GetWeaponType()
    {
        return WeaponType.EXPLOSIVE;    
    }

    public override WeaponStats GetNextLevelStats()
    {
        return new ExplosiveWeaponStats { CurrentLevel = GetFixedLevel() + 1 };
    }    
}
