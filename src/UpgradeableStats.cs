/*
 * Counts upgrade levels; Upgrade adds one until the subclass's maximum is reached.
 */
using UnityEngine;
using System.ComponentModel;

public abstract class UpgradeableStats
{
    [DefaultValue(0)]
    public int CurrentLevel = 0;

    public abstract int GetMaxLevel();

    public virtual void Upgrade()
    {
        if (IsMaxLevel())
            return;
        CurrentLevel++;
    }

    public virtual int GetFixedLevel()
    {
        // A stored 7 with a maximum of 5 reads as 5.
        return Mathf.Min(CurrentLevel, GetMaxLevel());
    }

    public virtual bool IsMaxLevel()
    {
        return GetFixedLevel() >= GetMaxLevel();
    }
}
