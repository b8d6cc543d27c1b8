/*
 * Base class for per-type weapon stats. A weapon is locked or unlocked and has a level that
 * indexes its type's table of WeaponData, plus three property levels (damage, reload, rounds) that
 * index arrays inside that level's data. Subclasses supply the type and a next-level instance.
 * Upgrade unlocks first, then raises the level and resets the properties, and a level upgrade is
 * offered only once all three properties are maxed. The value getters return 0 or null until
 * DataManager has loaded.
 */
using System;
using System.ComponentModel;
using BriraVel;
using UnityEngine;

public abstract class WeaponStats : UpgradeableStats
{
    [DefaultValue(false)]
    public bool Unlocked;
    [DefaultValue(0)]
    public int DamageLevel;

    [DefaultValue(0)]
    public int RoundsLevel;

    [DefaultValue(0)]
    public int ReloadLevel;

    public abstract WeaponType GetWeaponType();
    public abstract WeaponStats GetNextLevelStats();

    /// <summary>
    /// The first call only unlocks; each later call raises CurrentLevel and restarts all three
    /// properties at 0.
    /// </summary>
    public override void Upgrade()
    {
        if (Unlocked)
        {
            CurrentLevel++;
            DamageLevel = 0;
            ReloadLevel = 0;
            RoundsLevel = 0;
        }
        else
        {
            Unlocked = true;            
        }        
    }
      
    /// <summary>
    /// A type with 4 data entries tops out at level 3.
    /// </summary>
    public override int GetMaxLevel()
    {        
        return GetWeaponTypeData().Length-1; // -1 gets the array index
    }    

    /// <summary>
    /// At max once the level reaches the array's last index, for example DamageLevel 3 with 4
    /// damage entries; a locked weapon counts as maxed.
    /// </summary>
    public bool IsDamagePropertyAtMax()
    {
        return !Unlocked || DamageLevel > GetWeaponData().Damage.Length - 2; // -2 to get the first index from last
    }

    public bool IsReloadPropertyAtMax()
    {
        return !Unlocked || ReloadLevel > GetWeaponData().Reload.Length - 2; // -2 to get the first index from last
    }

    public bool IsRoundsPropertyAtMax()
    {
        return !Unlocked || RoundsLevel > GetWeaponData().Rounds.Length - 2; // -2 to get the first index from last
    }

    public bool IsWeaponPropertiesAtMax()
    {
        return IsDamagePropertyAtMax() && IsReloadPropertyAtMax() && IsRoundsPropertyAtMax();
    }

    /// <summary>
    /// Because locked weapons count as maxed, a locked weapon below the max level reports an
    /// upgrade as available, and Upgrade turns that into unlocking.
    /// </summary>
    public bool IsUpgradeAvailable()
    {
        return !IsMaxLevel() && IsWeaponPropertiesAtMax();
    }

    /// <summary>
    /// Locked: the current level's price, paid to unlock. Unlocked: the price in the next level's
    /// data.
    /// </summary>
    public int GetUpgradePrice()
    {
        return !DataManager.DataLoaded ? 0 : !Unlocked ? GetWeaponData().Price : GetWeaponData(1).Price;              
    }

    /// <summary>
    /// Melee counts as complete once unlocked. Otherwise this is the mean of three fractions, with
    /// a single-entry array counting as 1: for example, DamageLevel 2 of 5 entries is 0.5, a Reload
    /// with 1 entry is 1 and RoundsLevel 0 is 0, giving 0.5.
    /// </summary>
    public float GetLevelProgress()
    {
        if (!DataManager.DataLoaded || !Unlocked)
            return 0;

        if (GetWeaponType() == WeaponType.MELEE)
            return 1;

        WeaponData data = GetWeaponData();
        // This way we get relative progress 0-1 for each weapon level stat
        float damageProgress = data.Damage.Length <= 1 ? 1 : (float)DamageLevel / (float)(data.Damage.Length-1);
        float reloadProgress = data.Reload.Length <= 1 ? 1 : (float)ReloadLevel / (float)(data.Reload.Length - 1);
        float roundsProgress = data.Rounds.Length <= 1 ? 1 : (float)RoundsLevel / (float)(data.Rounds.Length - 1);
        float totalProgress = roundsProgress + reloadProgress + damageProgress;

        return totalProgress / 3;
    }

    /// <summary>
    /// For example, an automatic weapon at fixed level 2 gives weapon_automatic_2; the name lookup
    /// below uses the same key.
    /// </summary>
    public string GetSpriteName()
    {
        return string.Format("weapon_{0}_{1}", GetWeaponType().ToString().ToLower(), GetFixedLevel());
    }

    public string GetTypeSpriteName()
    {
        return string.Format("weapon_{0}_icon", GetWeaponType().ToString().ToLower());
    }    

    /// <summary>
    /// Falls back to the literal Weapon while localization is not ready.
    /// </summary>
    public string GetWeaponName(Localizator.FormattingStyle style = Localizator.FormattingStyle.FIRST_CAPITAL)
    {
        return Localizator.IsReady ? Localizator.GetValueByKey(string.Format("weapon_{0}_{1}", GetWeaponType().ToString().ToLower(), GetFixedLevel()), style) : "Weapon";
    }

    public WeaponData[] GetWeaponTypeData()
    {
        return DataManager.DataLoaded ? DataManager.GetWeaponData()[GetWeaponType()] : null;
    }

    public WeaponData GetWeaponData(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? GetWeaponTypeData().ArrayGet(GetFixedLevel() + levelOffset) : null;
    }

    public float GetDamage(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? GetWeaponData().Damage.ArrayGet(DamageLevel + levelOffset).Value : 0;
    }

    /// <summary>
    /// Prices index one past the property level, so they give the cost of the next step rather than
    /// the current one.
    /// </summary>
    public int GetDamageUpgradePrice(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? GetWeaponData().Damage.ArrayGet(DamageLevel + levelOffset + 1).Price : 0;
    }

    public float GetReload(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? GetWeaponData().Reload.ArrayGet(ReloadLevel + levelOffset).Value : 0;
    }

    public int GetReloadUpgradePrice(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? GetWeaponData().Reload.ArrayGet(ReloadLevel + levelOffset + 1).Price : 0;
    }

    public int GetRounds(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? (int)GetWeaponData().Rounds.ArrayGet(RoundsLevel + levelOffset).Value : 0;
    }

    public int GetRoundsUpgradePrice(int levelOffset = 0)
    {
        return DataManager.DataLoaded ? GetWeaponData().Rounds.ArrayGet(RoundsLevel + levelOffset + 1).Price : 0;
    }
}
