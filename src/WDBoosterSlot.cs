/*
 * Drives one booster slot on a loadout screen. It shows the item icon, how many remain beyond
 * equipped loads, and whether the item is equipped. Start sets the icon and an initial count.
 * LateUpdate recomputes the count, highlight and attention icon every frame from the loaded
 * profile, and unequips items that are no longer owned. Equip toggles the item in the inventory's
 * EquippedItems array and closes gaps through SortEquippeditems.
 */
using UnityEngine;
using BriraVel;
using System.Linq;
using DarkTonic.MasterAudio;

public class WDBoosterSlot : MonoBehaviour {
    public tk2dSprite ItemSprite;
    public tk2dSprite AttentionIcon;
    public tk2dSprite HexLeft, HexRight;
    public tk2dTextMesh OwnedCount;
    public UsableItemType ItemType;

    private FreeBoosterItem _freeBoosterItem;
    private int _fixedOwnedAmount;

    public void Start() {
        ItemSprite.SetSprite(DataManager.GetUsableItemSpriteName(ItemType, true));

        // The icon is set even without a profile, but the count needs inventory data.
        if (!Profile.Loaded) {
            return;
        }

        ItemData itemData = DataManager.GetItemData(ItemType);
        int maxAmount = itemData.MaxCarryAmount;
        int amount = Profile.GetInventory().GetItemCount(ItemType);
        OwnedCount.text = amount.ToString();
        // Red means none, yellow means below the carry maximum, and white means at or above it.
        OwnedCount.color = amount == 0 ? Color.red : amount < maxAmount ? Color.yellow : Color.white;
        _freeBoosterItem = GetComponent<FreeBoosterItem>();
    }

    private void LateUpdate() {
        if (!Profile.Loaded) {
            return;
        }

        Inventory inventory = Profile.GetInventory();
        // This working count starts at the owned total and loses one carry load for each equipped
        // slot holding this item.
        _fixedOwnedAmount = inventory.GetItemCount(ItemType);
        int maxAmount = DataManager.GetItemData(ItemType).MaxCarryAmount;

        AttentionIcon.gameObject.SetActive(_fixedOwnedAmount == 0 ? true : false);

        bool isSelected = false;

        for (int i = 0; i < inventory.EquippedItems.Length; i++) {
            if (inventory.EquippedItems[i] != ItemType) {
                continue;
            }

            if (_fixedOwnedAmount != 0) {
                isSelected = true;
                // For example, with 7 owned, max 3 and one equipped slot, it shows 4 and
                // highlights the slot. With 3 owned and two slots, the first slot drops the count
                // to 0 and the second slot is cleared.
                _fixedOwnedAmount = Mathf.Max(0, _fixedOwnedAmount - maxAmount);
            } else {
                // An equipped slot whose item has no stock left is emptied here.
                inventory.EquippedItems[i] = UsableItemType.NONE;
            }
        }

        IsSelected(isSelected);
        OwnedCount.text = _fixedOwnedAmount.ToString();
        OwnedCount.color = _fixedOwnedAmount == 0 ? Color.red : _fixedOwnedAmount < maxAmount ? Color.yellow : Color.white;

        // The free-booster countdown text is refreshed only when the count is 0, the component
        // exists and the feature is enabled.
        if (_fixedOwnedAmount == 0 && _freeBoosterItem != null && DataManager.GetSettings().Features.FreeBoosters) {
            _freeBoosterItem.UpdateTimeLeftText();
        }
    }

    public void Equip() {
        Inventory inventory = Profile.GetInventory();

        // When nothing is owned the booster shop is opened, and the toggle below still runs.
        if (inventory.GetItemCount(ItemType) == 0) {
            Profile.LoadShop(ShopSceneController.TargetShopType.Booster);
        }

        // If the item is equipped, its first slot is cleared and the gap is closed. Otherwise it
        // takes the first empty slot; when all slots are full, nothing changes and no sound plays.
        if (inventory.EquippedItems.Contains(ItemType)) {
            for (int i = 0; i < inventory.EquippedItems.Length; i++) {
                if (inventory.EquippedItems[i] == ItemType) {
                    inventory.EquippedItems[i] = UsableItemType.NONE;
                    SortEquippeditems(i);
                    break;
                }
            }
        } else {
            for (int i = 0; i < inventory.EquippedItems.Length; i++) {
                if (inventory.EquippedItems[i] != UsableItemType.NONE) {
                    continue;
                }

                MasterAudio.PlaySound("GunReload");
                inventory.EquippedItems[i] = ItemType;
                break;
            }
        }
    }

    /// <summary>
    /// Shifts later slots left after slot index is emptied. It reads up to slot 2, so it needs at
    /// least three slots. An empty slot 1 leaves slot 2 in place, and emptying slot 2 moves
    /// nothing.
    /// </summary>
    private void SortEquippeditems(int index) {
        Inventory inventory = Profile.GetInventory();

        if (index == 1 && inventory.EquippedItems[index + 1] != UsableItemType.NONE) {
            inventory.EquippedItems[index] = inventory.EquippedItems[index + 1];
            inventory.EquippedItems[index + 1] = UsableItemType.NONE;
        } else if (index == 0 && inventory.EquippedItems[index + 1] != UsableItemType.NONE) {
            inventory.EquippedItems[index] = inventory.EquippedItems[index + 1];
            inventory.EquippedItems[index + 1] = inventory.EquippedItems[index + 2];
            inventory.EquippedItems[index + 2] = UsableItemType.NONE;
        }
    }

    /// <summary>
    /// Green hexes mean equipped, beige hexes mean not equipped.
    /// </summary>
    private void IsSelected(bool selected) {
        if (selected) {
            HexLeft.SetSprite("hexa_green");
            HexRight.SetSprite("hexa_green");
        } else {
            HexLeft.SetSprite("hexa_beige");
            HexRight.SetSprite("hexa_beige");
        }
    }
}
