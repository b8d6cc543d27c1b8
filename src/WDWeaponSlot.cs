/*
 * Drives one weapon slot on a loadout screen. It waits for the profile, looks up the weapon's
 * stats, then every frame copies the level, progress bar, lock state and equipped state onto its
 * sprites. Equip toggles the weapon in the two-entry EquippedWeapons array, and the upgrade
 * handler opens the weapon upgrade shop. All per-frame work is skipped until Start has found
 * stats.
 */
using UnityEngine;
using System.Collections;
using BriraVel;
using DarkTonic.MasterAudio;
using System.Linq;

public class WDWeaponSlot : MonoBehaviour {
    public WeaponType Type;

    public tk2dSprite WeaponSprite;
    public tk2dSprite WeaponTypeSprite;

    public tk2dTextMesh Level;

    public tk2dSlicedSprite BGLeft;
    public tk2dSlicedSprite BGRight;

    public GameObject LevelInfo;
    public tk2dClippedSprite LevelBar;

    public WeaponUpgradeGUI UpgradeGUI;

    public WeaponStats WeaponStats { get; private set; }

    private int _level;
    private WeaponType _type;
    /// <summary>
    /// A locked weapon keeps its sprite but is drawn white at quarter opacity.
    /// </summary>
    private static Color _lockedColor = new Color(1, 1, 1, 0.25f);

    private IEnumerator Start() {
        // Yields one frame at a time until the profile has loaded.
        while (!Profile.Loaded) {
            yield return 0;
        }

        WeaponStats = Profile.GetWeaponProgress().GetWeaponStatsByType(Type);

        // Without stats the routine stops, and LateUpdate stays idle for this slot because
        // WeaponStats remains null.
        if (WeaponStats == null) {
            Debug.LogError("Tried to init WDCarouselWeapon with null stats");
            yield break;
        }

        // The type from the stats drives the equip checks, while the Type field builds the icon
        // name; for example, MELEE gives "weapon_melee_icon".
        _type = WeaponStats.GetWeaponType();
        WeaponTypeSprite.SetSprite("weapon_" + Type.ToString().ToLower() + "_icon");
        UpdateWeapon();
    }

    private void LateUpdate() {
        if (!Profile.Loaded || WeaponStats == null) {
            return;
        }

        // The sprite and level text are rebuilt only when the fixed level differs from the one
        // last shown.
        if (_level != WeaponStats.GetFixedLevel()) {
            UpdateWeapon();
        }

        if (WeaponStats.Unlocked) {
            UpdateAvailable();
        } else {
            UpdateLockedGUI();
        }
    }

    private void UpdateAvailable() {
        if (!LevelInfo.activeSelf) {
            LevelInfo.SetActive(true);
        }

        LevelBar.SetHeight(WeaponStats.GetLevelProgress());
        WeaponSprite.color = Color.white;

        // Melee always shows as selected; any other weapon shows as selected when it is in either
        // equipped slot.
        bool isSelected = _type == WeaponType.MELEE || Profile.GetInventory().EquippedWeapons[0] == _type || Profile.GetInventory().EquippedWeapons[1] == _type;
        IsSelected(isSelected);
    }

    private void UpdateLockedGUI() {
        WeaponSprite.color = _lockedColor;

        if (LevelInfo.activeSelf) {
            LevelInfo.SetActive(false);
        }
    }

    private void UpdateWeapon() {
        _level = WeaponStats.GetFixedLevel();
        // The level is shown one higher than stored; for example, fixed level 0 displays 1.
        Level.text = (_level + 1).ToString();
        WeaponSprite.SetSprite(WeaponStats.GetSpriteName());
    }

    public void Equip() {
        // Melee can never be toggled, and a locked weapon can be toggled only while Left Shift is
        // held.
        if (_type == WeaponType.MELEE || (!WeaponStats.Unlocked && !Input.GetKey(KeyCode.LeftShift))) {
            return;
        }

        Inventory inventory = Profile.GetInventory();

        // An equipped weapon has its slot cleared. Otherwise it takes slot 0 if empty, else slot
        // 1; with both full, nothing changes and no sound plays.
        if (inventory.EquippedWeapons.Contains(_type)) {
            if (inventory.EquippedWeapons[0] == _type) {
                inventory.EquippedWeapons[0] = WeaponType.NONE;
            } else if (inventory.EquippedWeapons[1] == _type) {
                inventory.EquippedWeapons[1] = WeaponType.NONE;
            }

            MasterAudio.PlaySound("GunEmpty");
        } else if (inventory.EquippedWeapons[1] != _type && inventory.EquippedWeapons[0] == WeaponType.NONE) {
            inventory.EquippedWeapons[0] = _type;
            MasterAudio.PlaySound("GunReload");
        } else if (inventory.EquippedWeapons[0] != _type && inventory.EquippedWeapons[1] == WeaponType.NONE) {
            inventory.EquippedWeapons[1] = _type;
            MasterAudio.PlaySound("GunReload");
        }
    }

    public void OnClick_UpgradeWeapon() {
        // Does nothing until Start has loaded the stats.
        if (WeaponStats == null) {
            return;
        }

        Profile.LoadShop(ShopSceneController.TargetShopType.WeaponUpgrade);
    }

    private void IsSelected(bool selected) {
        if (selected) {
            BGLeft.SetSprite("bg_element_green");
            BGRight.SetSprite("bg_element_green");
        } else {
            BGLeft.SetSprite("bg_element_beige");
            BGRight.SetSprite("bg_element_beige");
        }
    }
}
