/*
 * Shows and claims a timed free booster for one UsableItemType. Each LateUpdate reads the recharge
 * timestamp from FreeBoosterManager and compares it with the manager's clock. It either grants the
 * recharge or, while the player owns none of that booster, shows a countdown. A timestamp of 0
 * means no recharge is scheduled, and both the countdown and the claim do nothing then.
 */
using UnityEngine;
using System;
using BriraVel.Scripting;

namespace BriraVel
{
    public class FreeBoosterItem : MonoBehaviour
    {
        public UsableItemType BoosterType;
        public tk2dTextMesh TimerTextContainer;
        public GameObject Timer;
        
        public Color TimerTextColor = Color.yellow;
        
        private int _timeLeft;
        private int _unixTimeWhenAvailable;
        
        private void Start()
        {
            // Read at start, and again each frame in LateUpdate, so a recharge the manager schedules
            // later (the boosters used up again) is picked up by this item.
            _unixTimeWhenAvailable = FreeBoosterManager.GetInstance().GetBoosterNextAvailability(BoosterType);
        }
        
        private void LateUpdate()
        {
            if (!Profile.Loaded || !DataManager.GetSettings().Features.FreeBoosters)
                return;
            
            _unixTimeWhenAvailable = FreeBoosterManager.GetInstance().GetBoosterNextAvailability(BoosterType);
            // Seconds until the recharge; zero or below means it is due.
            _timeLeft = _unixTimeWhenAvailable - FreeBoosterManager.GetInstance().CurrentUnixTime;
            
            if (_timeLeft <= 0)
            {
                // Runs every frame while the recharge is due; the guard on an owned count above
                // zero stops further grants once the first grant raises the count.
                OnClick_ClaimFreeBooster();
                Timer.SetActive(false);
            }
            else if (Profile.GetInventory().Items[BoosterType] == 0)
                UpdateTimeLeftText();
        }
        
        public void UpdateTimeLeftText()
        {
            if (_timeLeft < 0 || Profile.GetInventory().Items[BoosterType] > 0 || _unixTimeWhenAvailable == 0)
                return;
            
            TimeSpan t = TimeSpan.FromSeconds(_timeLeft);
            
            // For example 754 seconds shows "12:34" (minutes:seconds) and 5400 seconds shows
            // "1:30" (hours:minutes).
            if (_timeLeft < 3600) // Display in minutes so that the seconds are counting
                TimerTextContainer.text = string.Format("{0}:{1:00}", Mathf.FloorToInt((float)t.TotalMinutes), t.Seconds);
            else // Display in full hours when booster is recharging
                TimerTextContainer.text = string.Format("{0}:{1:00}", Mathf.FloorToInt((float)t.TotalHours), t.Minutes);
            
            Timer.SetActive(true);
            TimerTextContainer.color = TimerTextColor;
        }
        
        public void OnClick_ClaimFreeBooster()
        {
            if (!Profile.Loaded || _timeLeft > 0 || Profile.GetInventory().Items[BoosterType] > 0 || _unixTimeWhenAvailable == 0)
                return;
            
            // Grants the item's RechargeAmount and saves the profile before reporting the gain to
            // analytics; the stored timestamp is left unchanged.
            int rechargeAmount = DataManager.GetItemData(BoosterType).RechargeAmount;
            Profile.GetInventory().AddItem(BoosterType, rechargeAmount);
            Profile.GetInstance().SaveProfile(true, true, true, true);
            AnalyticsWrapper.BoosterGain(BoosterType, rechargeAmount, "FreeBooster_Timer");
            
            Timer.SetActive(false);
        }
    }
}
