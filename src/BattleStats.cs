/*
 * Holds one battle's running tallies as public fields that other code writes into, plus a few
 * derived readings: a total kill count, per-type item use counts taken from a time-stamped use
 * list, and a clamped progress ratio.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleStats
{
    public class ItemUseInfo
    {
        public UsableItemType ItemType;
        public float UseTime;
    }

    public bool LevelFinished;
    public float LevelProgress;
    public string DefeatReason = string.Empty;

    public int Score;
    public int CurrentWave;
    public float TimeElapsed;
    public float TimeElapsedInRunningState;
    public int HoneyGathered;
    public int CollectableItemsGathered;

    public int MultikillsGained;
    public int MegakillsGained;
    public int UltrakillsGained;
    public int MonsterkillsGained;

    public int MeleeKills;
    public int MeleeKillsAtOnce;
    public int WeaponKills;
    public int WeaponKillsAtOnce;
    public int FlyDropKills;
    public int ItemKills;
    public int ItemKillsAtOnce;
    public int BeeKills;

    public int BeeAbilityKills;

    public int MeleeUses;
    public int WeaponUses;
    public int BeeAbilityUses;

    public List<ItemUseInfo> ItemUseInfos = new List<ItemUseInfo>();
    public int ItemUses { get { return ItemUseInfos.Count; } }

    public int BriraVelesUsed;

    // Honeycomb Earl metrics
    public float PurityLost;
    public int BeesLost;
    public int BeeWhipped;

    // Grub Gumshoe metrics
    public int FliesSplatted;
    public int BoomFliesExploded;

    public int GetTotalKillCount()
    {
        // Sums the five kill categories; BeeAbilityKills is kept separately and is not part of
        // this total.
        return MeleeKills + WeaponKills + FlyDropKills + ItemKills + BeeKills;
    }

    public int GetItemUseCount(UsableItemType type)
    {
        int count = 0;
        // Scans every recorded use and returns 0 when the list is empty or no entry matches.
        for (int i = 0; i < ItemUseInfos.Count; ++i)
        {
            count += ItemUseInfos[i].ItemType == type ? 1 : 0;
        }

        return count;
    }

    public void AddItemUse(UsableItemType type)
    {
        var info = new ItemUseInfo();
        info.ItemType = type;
        // Stamps the use with the current running-state time, so TimeElapsedInRunningState must be
        // up to date before this is called.
        info.UseTime = TimeElapsedInRunningState;

        ItemUseInfos.Add(info);
    }

    private float CalculateProgress(float value, int target)
    {
        // A non-positive target cannot divide, so any positive value counts as complete (3 over 0
        // gives 1); otherwise 30 over 40 gives 0.75 and 50 over 40 clamps to 1.
        if (target <= 0)
        {
            return (value > 0) ? 1.0f : 0.0f;
        }

        return Mathf.Clamp01(value / target);
    }
}
