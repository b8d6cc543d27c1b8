/*
 * Shows local and online profile stats side by side and reports the player's choice through a
 * one-shot callback. Setup must run first to store the callback and fill both ProfileStats panels.
 * SelectLocal passes false and SelectOnline passes true. The callback is then dropped, so a second
 * click only logs a warning. Afterwards both currency-changed events are raised on the inventory
 * the profile now returns.
 */
using UnityEngine;

namespace BriraVel
{
    public class ProfileSelectorGUI : MonoBehaviour
    {
        System.Action<bool> _callback;

        public ProfileStats LocalStats;
        public ProfileStats OnlineStats;

        public void Setup(Tuple<Inventory, WeaponProgress> localProfile, Tuple<Inventory, WeaponProgress> onlineProfile, System.Action<bool> callback)
        {
            _callback = callback;
            
            LocalStats.Setup(localProfile._1, localProfile._2);
            OnlineStats.Setup(onlineProfile._1, onlineProfile._2);
        }

        public void SelectLocal()
        {
            if (_callback == null)
            {
                Debug.LogWarning("You need to setup the profile selector GUI.");
                return;
            }
            _callback(false);

            // Clearing here makes the choice final until Setup is called again.
            _callback = null;

            Profile.GetInventory().TriggerCurrencyChangedEvent(true);
            Profile.GetInventory().TriggerCurrencyChangedEvent(false);
        }

        public void SelectOnline()
        {
            if (_callback == null)
            {
                Debug.LogWarning("You need to setup the profile selector GUI.");
                return;
            }
            _callback(true);

            _callback = null;

            Profile.GetInventory().TriggerCurrencyChangedEvent(true);
            Profile.GetInventory().TriggerCurrencyChangedEvent(false);
        }
    }
}
