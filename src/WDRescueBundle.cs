/*
 * Drives one usable-item button in the weapon dock: it shows how many of the item are owned, marks
 * whether the item is equipped and lets the player buy or equip it. Items are equipped in batches
 * of six, so Update shows the count left after reserving a batch for each equipped slot, and it
 * unequips the item once none are owned. A purchase spends currency from the inventory, adds one
 * item and tries to equip it, and Equip relies on the amount Update last computed.
 */
using BriraVel;
using UnityEngine;

public class WDRescueBundle : MonoBehaviour {
    private int _fixedOwnedAmount;

    public tk2dSprite ItemSprite;
    public tk2dTextMesh OwnedCount;
    public GameObject SelectedIcon;
    public UsableItemType ItemType;

    /// <summary>
    /// Initial display before the first Update: the raw owned count, red at 0, yellow below 6 and
    /// white otherwise.
    /// </summary>
    public void Start()
    {
        ItemSprite.SetSprite(DataManager.GetUsableItemSpriteName(ItemType, true));

        const int batchSize = 6;
        int amount = Profile.GetInventory().GetItemCount(ItemType);
        OwnedCount.text = amount.ToString();
        OwnedCount.color = amount == 0
            ? Color.red
            : amount < batchSize ? Color.yellow : Color.white;
    }

    /// <summary>
    /// Runs every frame: 8 owned and equipped shows 2 in yellow, 4 owned and equipped shows 0 in
    /// red, and an equipped item with 0 owned frees its slot.
    /// </summary>
    private void Update()
    {
        var inventory = Profile.GetInventory();

        const int batchSize = 6;
        _fixedOwnedAmount = inventory.GetItemCount(ItemType);

        //update the equipped item if there are not enough items of this type in the inventory 
        bool selected = false;
        for (int i = 0; i < inventory.EquippedItems.Length; i++)
        {
            if (inventory.EquippedItems[i] == ItemType)
            {
                if (_fixedOwnedAmount != 0)
                {
                    selected = true;
                    _fixedOwnedAmount = Mathf.Max(0, _fixedOwnedAmount - batchSize);
                }
                else
                {
                    inventory.EquippedItems[i] = UsableItemType.NONE;
                }               
            }
        }

        SelectedIcon.SetActive(selected);
        OwnedCount.text = _fixedOwnedAmount.ToString();
        OwnedCount.color = _fixedOwnedAmount == 0
            ? Color.red
            : _fixedOwnedAmount < batchSize ? Color.yellow : Color.white;
    }

    /// <summary>
    /// When the currency cannot be spent, nothing changes apart from a log line.
    /// </summary>
    public void PurchaseMore()
    {
        //DEBUG DEBUG MODE: Add items to inventory and equip them by hold left SHIFT
        if (Input.GetKey(KeyCode.LeftShift))
        {
            AddOne();
            return;
        }

        int newCurrencyAmount;
        int price = DataManager.GetItemData(ItemType).Price;
        bool purchased = Profile.GetInventory().UseCurrency(price, out newCurrencyAmount);

        if (purchased)
        {
            AnalyticsWrapper.HoneyUsed(price, "item_purchase");
            AnalyticsWrapper.Custom("UsableItem_Purchased", false,
                AnalyticsWrapper.Param("item_type", ItemType.ToString()));
            AddOne();
        }
        else
        {
            Debug.Log("Show shop");
        }
    }

    private void AddOne()
    {
        Profile.GetInventory().AddItem(ItemType, 1);
        Equip();    //Everytimes you buy one you'll get a new item equipped
    }

    /// <summary>
    /// Reads _fixedOwnedAmount as last set by Update, not the live inventory count.
    /// </summary>
    public void Equip()
    {
        //avoid adding again more of the same item or add when there is not items available for this usable item
        if (ItemType == UsableItemType.NONE || _fixedOwnedAmount == 0)
        {          
            return;
        }

        var inventory = Profile.GetInventory();

        // An item that is already in any slot is never equipped twice.
        foreach (UsableItemType item in inventory.EquippedItems)
        {
            if (item == ItemType)
                return;
        }
        // Takes the first empty slot and plays the reload sound; when every slot is full nothing
        // changes.
        for (int i = 0; i < inventory.EquippedItems.Length; i++)
        {
            if (inventory.EquippedItems[i] != UsableItemType.NONE)
                continue;
            DarkTonic.MasterAudio.MasterAudio.PlaySound("GunReload");
            inventory.EquippedItems[i] = ItemType;
            break;
        }
    }
}
