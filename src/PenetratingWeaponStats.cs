/*
 * Penetrating weapon stats: reports the PENETRATING type and builds next-level stats one above the
 * fixed current level.
 */
using BriraVel;
using UnityEngine;

public class PenetratingWeaponStats : WeaponStats
{
    public override WeaponType GetWeaponType()
    {
        return WeaponType.PENETRATING;
    }

    public override WeaponStats GetNextLevelStats()
    {
        return new PenetratingWeaponStats { CurrentLevel = GetFixedLevel() + 1 };
    }
}
