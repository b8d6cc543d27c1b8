/*
 * Melee weapon stats, adding charge-attack values read from the current level's weapon data.
 */
using BriraVel;
using UnityEngine;

public class MeleeWeaponStats : WeaponStats
{    
    public override WeaponType GetWeaponType()
    {
        return WeaponType.MELEE;    
    }    

    public override WeaponStats GetNextLevelStats()
    {
        return new MeleeWeaponStats { CurrentLevel = GetFixedLevel()+1 };
    }

    /// <summary>
    /// Charged damage is base damage times the level's ChargeModifier; both charge values are 0
    /// until data loads.
    /// </summary>
    public float GetChargeDamage()
    {
        return !DataManager.DataLoaded ? 0 : GetDamage() * GetWeaponData().ChargeModifier;
    }

    public float GetChargeTime()
    {
        return !DataManager.DataLoaded ? 0 : GetWeaponData().ChargeTime;
    }
}
