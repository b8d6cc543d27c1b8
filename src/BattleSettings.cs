/*
 * Gathers the battle's tuning numbers as plain public fields with defaults and no logic of its
 * own: continue prices, boost and slowdown timings, damage variance, five combo tiers, BriraVel
 * timing, honey amounts and per-item spawn values. Fields without an initializer keep the language
 * defaults, so MaxPurity, both maximum bonuses and both honey bases start at zero and
 * StarCountBonusModifiers starts null.
 */
using System.Collections.Generic;

public class BattleSettings
{
    public int MaxPurity;
    public int[] ContinuePrices = new int[] { 5, 10, 15 };

    public float BoostItemDuration = 10f;
    public float SlowdownInSmoothTime = 0.1f;
    public float SlowdownOutSmoothTime = 0.025f;
    public float ItemDragSlowdown = 0.07f;
    public float MaximumHealthBonus;
    public float MaximumWeaponBonus;
    public float DefaultDamageVariance = 0.1f;

    /// <summary>
    /// Tiers rise in threshold and reward while their timeouts shrink, from threshold 0 with a 2
    /// second timeout at Base to threshold 200 with 0.25 seconds at MonsterKill.
    /// </summary>
    public ComboSettings Combo = new ComboSettings
    {
        Base = new ComboSettings.Level
        {
            ValueTreshold = 0f,
            Reward = 0,
            Timeout = 2f
        },
        MultiKill = new ComboSettings.Level
        {
            ValueTreshold = 30f,
            Reward = 50,
            Timeout = 1.5f
        },
        MegaKill = new ComboSettings.Level
        {
            ValueTreshold = 60f,
            Reward = 100,
            Timeout = 1f
        },
        UltraKill = new ComboSettings.Level
        {
            ValueTreshold = 120f,
            Reward = 200,
            Timeout = 0.5f
        },
        MonsterKill = new ComboSettings.Level
        {
            ValueTreshold = 200f,
            Reward = 500,
            Timeout = 0.25f
        },
        BaseScoreMultiplier = 1f,
        ComboBonusMultiplier = 0.1f
    };

    public float[] StarCountBonusModifiers;
    public BriraVelSettings BriraVel = new BriraVelSettings
    {
        Duration = 14.5f,
        ActivationTime = 60f,
        ActivationSpeedupPerHeatLevel = 0.083f
    };

    public int ItemHoneyBase;
    public int CollectableCoinHoneyBase;
    public int HoneyAdMultiplier = 2;

    /// <summary>
    /// Keys are item identifier strings; item_bomb holds four times the value of item_ammo_crate.
    /// </summary>
    public Dictionary<string, float> DefaultItemSpawnRates = new Dictionary<string, float>
    {
        { "item_honey_loot", 1f },
        { "item_health_pack", 1f },
        { "item_damage_boost", 1f },
        { "item_ammo_crate", .5f },
        { "item_bomb", 2f },
    };
}
