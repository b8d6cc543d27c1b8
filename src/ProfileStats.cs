/*
 * Fills a panel with one profile's currencies, three booster counts, and four weapon levels with
 * progress bars, all taken from the inventory and weapon progress passed in. It reads only what it
 * is given, so ProfileSelectorGUI can use the same component for both the local and the online
 * profile. Calling Setup again overwrites every field.
 */
using UnityEngine;

public class ProfileStats : MonoBehaviour
{
    [Header("Currencies")]
    public tk2dTextMesh Honey;
    public tk2dTextMesh Crystal;

    [Header("Boosters")]
    public tk2dTextMesh ExplosiveBarrelAmount;
    public tk2dTextMesh ScytheWheelAmount;
    public tk2dTextMesh WreckingBallAmount;

    [Header("Weapons")]
    public tk2dTextMesh MeleeLevel;
    public tk2dClippedSprite MeleeProgress;
    public tk2dTextMesh AutomaticLevel;
    public tk2dClippedSprite AutomaticProgress;
    public tk2dTextMesh PenetratingLevel;
    public tk2dClippedSprite PenetratingProgress;
    public tk2dTextMesh ExplosiveLevel;
    public tk2dClippedSprite ExplosiveProgress;

    public void Setup(BriraVel.Inventory inv, WeaponProgress weaponProgress)
    {
        Honey.text = inv.Honey.ToString();
        Crystal.text = inv.Crystal.ToString();

        ExplosiveBarrelAmount.text = inv.GetItemCount(UsableItemType.EXPLOSIVE_BARREL).ToString();
        ScytheWheelAmount.text = inv.GetItemCount(UsableItemType.SCYTHE_WHEEL).ToString();
        WreckingBallAmount.text = inv.GetItemCount(UsableItemType.WRECKING_BALL).ToString();

        // Each weapon follows the same pattern: the level text is one-based, so a fixed level of 0
        // displays as 1, and its clipped bar is sized from GetLevelProgress.
        MeleeLevel.text = (weaponProgress.GetWeaponStatsByType(WeaponType.MELEE).GetFixedLevel() + 1).ToString();
        tk2dExtensions.SetHeight(MeleeProgress, weaponProgress.GetWeaponStatsByType(WeaponType.MELEE).GetLevelProgress(), 0.01f);

        AutomaticLevel.text = (weaponProgress.GetWeaponStatsByType(WeaponType.AUTOMATIC).GetFixedLevel() + 1).ToString();
        tk2dExtensions.SetHeight(AutomaticProgress, weaponProgress.GetWeaponStatsByType(WeaponType.AUTOMATIC).GetLevelProgress(), 0.01f);

        PenetratingLevel.text = (weaponProgress.GetWeaponStatsByType(WeaponType.PENETRATING).GetFixedLevel() + 1).ToString();
        tk2dExtensions.SetHeight(PenetratingProgress, weaponProgress.GetWeaponStatsByType(WeaponType.PENETRATING).GetLevelProgress(), 0.01f);

        ExplosiveLevel.text = (weaponProgress.GetWeaponStatsByType(WeaponType.EXPLOSIVE).GetFixedLevel() + 1).ToString();
        tk2dExtensions.SetHeight(ExplosiveProgress, weaponProgress.GetWeaponStatsByType(WeaponType.EXPLOSIVE).GetLevelProgress(), 0.01f);
    }
}
