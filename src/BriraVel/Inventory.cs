/*
 * Keeps the player's two currency balances (Honey and Crystal), the booster item counts and the
 * equipped weapon and item slots. The constructor seeds balances and boosters from the loaded
 * settings. Every balance change ends in SetCurrency, which clamps at zero and raises the static
 * OnCurrencyChanged event; AddCurrency and UseCurrency also raise it once more themselves and
 * update achievement meta stats. Item counts are capped on add, and using the last booster, or
 * trying to use one with none left, asks FreeBoosterManager to schedule its next availability.
 * IsDifferent compares two inventories loosely, with a tolerance on Honey.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DarkTonic.MasterAudio;

namespace BriraVel
{
    public class Inventory
    {
        /// <summary>
        /// Listeners receive true when the Crystal balance changed and false when Honey changed.
        /// </summary>
        public delegate void CurrencyChangedAction(bool isCrystal);
        public static CurrencyChangedAction OnCurrencyChanged;

        // Marked so that a save's equipment is read back into these readonly fields.
        [Newtonsoft.Json.JsonProperty]
        public readonly WeaponType[] EquippedWeapons = new WeaponType[2];
        [Newtonsoft.Json.JsonProperty]
        public readonly UsableItemType[] EquippedItems = new UsableItemType[3];

        // Saves omit values equal to the default; no balance is -1, so every balance is written.
        [System.ComponentModel.DefaultValue(-1)]
        public int Honey;
        [System.ComponentModel.DefaultValue(-1)]
        public int Crystal;
        /// <summary>
        /// Booster counts keyed by item type; unknown types are added with a count of 0 by
        /// GetItemCount and UseItem.
        /// </summary>
        public Dictionary<UsableItemType, int> Items;

        int _maxItemCount = 999; // use same constant everywhere where item count is print or printed

        public Inventory()
        {
            LoadableSettings settings = DataManager.GetSettings();
            SetCurrency(settings.DefaultHoneyAmount);
            // The second argument routes this amount to Crystal; without it both defaults would
            // land in Honey.
            SetCurrency(settings.DefaultCrystalAmount, true);
            Items = new Dictionary<UsableItemType, int>();
            foreach (var entry in settings.FirstTimeUserBoosterAmounts)
            {
                Items.Add(entry.Key, entry.Value);
            }
        }

        public void AddCurrency(int amount, bool crystal = false)
        {
            // A negative amount is logged and ignored, so no balance, stat or event changes.
            if (amount < 0)
            {
                Debug.LogError("Tried to add currency with negative amount");
                return;
            }
            if (crystal)
            {
                Profile.GetAchievements().AddProgress("CrystalFarmer", amount);

                Profile.GetAchievements().MetaStats.CrystalsGained += amount;
                SetCurrency(Crystal + amount, true);
            }
            else
            {
                Profile.GetAchievements().AddProgress("HoneyFarmer", amount);

                Profile.GetAchievements().MetaStats.HoneyGained += amount;
                SetCurrency(Honey + amount);
            }
            TriggerCurrencyChangedEvent(crystal);
        }

        public bool UseCurrency(int amount, out int currencyRequired, bool crystal = false)
        {
            if (amount < 0)
            {
                Debug.LogError("Tried to use currency with negative amount");
                // -1 in currencyRequired marks an invalid request, apart from a real shortfall
                // which is always positive.
                currencyRequired = -1;
                return false;
            }

            // Example: Honey 30 and amount 50 gives -20, so currencyRequired becomes 20, false is
            // returned and nothing is spent.
            int resultCurrency = (crystal ? Crystal : Honey) - amount;
            if (resultCurrency < 0)
            {
                currencyRequired = Mathf.Abs(resultCurrency);
                return false;
            }

            if (crystal)
            {
                Profile.GetAchievements().MetaStats.CrystalsSpent += amount;
            }
            else
            {
                Profile.GetAchievements().MetaStats.HoneySpent += amount;
            }
            currencyRequired = 0;

            SetCurrency(resultCurrency, crystal);
            TriggerCurrencyChangedEvent(crystal);

            // The sound plays only after a successful spend.
            MasterAudio.PlaySound("CurrencyUsage");
            return true;
        }

        public void TriggerCurrencyChangedEvent(bool crystal)
        {
            if (OnCurrencyChanged != null)
            {
                OnCurrencyChanged(crystal);
            }
        }

        public void AddItem(UsableItemType type, int amount = 1)
        {
            Items.AddOrIncrement(type, amount);
            // Example: 995 held plus 10 added gives 1005, which is cut back to 999.
            Items[type] = Mathf.Min(Items[type], _maxItemCount);
        }

        public int GetItemCount(UsableItemType type)
        {
            int ret = 0;
            // NONE returns 0 without touching the dictionary. For other types a failed TryGetValue
            // leaves ret at 0 and adds a 0 entry, so later lookups by indexer find the key.
            if (type != UsableItemType.NONE && !Items.TryGetValue(type, out ret))
            {
                Items.Add(type, 0);
            }
            return ret;
        }

        public bool UseItem(UsableItemType type)
        {
            if (Items.ContainsKey(type))
            {
                if (Items[type] > 0)
                {
                    Items[type] -= 1;
                    // Reaching zero with this use starts the free booster timer for this type.
                    if (Items[type] == 0)
                        FreeBoosterManager.GetInstance().SetBoosterNextAvailability(type);
                    return true;
                }
                else
                {
                    // Asking to use a booster with a count of 0 also schedules its next
                    // availability and reports failure.
                    FreeBoosterManager.GetInstance().SetBoosterNextAvailability(type);
                    return false;
                }
            }
            else
            {
                FreeBoosterManager.GetInstance().SetBoosterNextAvailability(type);
                Items.Add(type, 0);
                return false;
            }
        }
        
        /// <summary>
        /// The equipped weapon and item slots are reset. Currency and booster counts stay as they are.
        /// </summary>
        public void ClearInventory()
        {
            EquippedWeapons[0] = WeaponType.NONE;
            EquippedWeapons[1] = WeaponType.NONE;
            
            EquippedItems[0] = UsableItemType.NONE;
            EquippedItems[1] = UsableItemType.NONE;
            EquippedItems[2] = UsableItemType.NONE;
        }

        public static bool IsDifferent(Inventory a, Inventory b)
        {
            if (a.Crystal != b.Crystal)
                return true;

            // Honey differences of up to 500 either way are treated as equal; Crystal must match
            // exactly.
            if (Mathf.Abs(a.Honey - b.Honey) > 500)
                return true;

            // Except keeps the key and count pairs of a that have no equal pair in b, so only a's
            // entries that are missing or counted differently in b are found; extra entries in b
            // alone are not.
            if (a.Items.Except(b.Items).ToArray().Length > 0)
                return true;

            return false;
        }

        void SetCurrency(int amount, bool crystal = false)
        {
            if (crystal)
            {
                // Negative results are clamped to 0.
                Crystal = Mathf.Max(0, Mathf.Min(amount, int.MaxValue));
            }
            else
            {
                Honey = Mathf.Max(0, Mathf.Min(amount, int.MaxValue));
            }

            TriggerCurrencyChangedEvent(crystal);
        }
    }
}
