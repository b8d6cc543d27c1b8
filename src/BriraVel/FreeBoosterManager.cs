/*
 * Keeps, per booster type, the unix time at which its free recharge becomes available, and
 * persists that table under one prefs key. GetInstance loads or creates the single instance. Init
 * must run before the setters, since it allocates the table and subscribes for the one time value
 * that anchors CurrentUnixTime. Items read timestamps through GetBoosterNextAvailability,
 * SetBoosterNextAvailability schedules a recharge and saves, and GetSecondsToWaitForAllBoosters
 * reports the latest pending refill.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System;
using BriraVel.Scripting;

namespace BriraVel
{
    public class FreeBoosterManager
    {
        /// <summary>
        /// Until TimeModelChanged runs, _unixTimeAtStart is 0 and this is just whole seconds since
        /// startup; afterwards it is the received unix time plus elapsed real time.
        /// </summary>
        public int CurrentUnixTime { get { return _unixTimeAtStart + (int)Time.realtimeSinceStartup; } }
        
        /// <summary>
        /// Entry i belongs to the booster type whose int value is i; 0 means never scheduled.
        /// </summary>
        public int[] _unixTimesWhenBoostersAvailable;
        
        static FreeBoosterManager _instance;
        
        int _unixTimeAtStart;
        
        public static FreeBoosterManager GetInstance()
        {
            if (_instance == null)
            {
                _instance = DataManager.LoadJsonPrefsToObject<FreeBoosterManager>("BRIRAVEL::FREEBOOSTERS");
                
                // Falls back to a fresh instance whose table stays null until Init.
                if (_instance == null)
                    _instance = new FreeBoosterManager();
            }
            
            return _instance;
        }
        
        public void Init()
        {
            // Subscribes before requesting the time so the answer is caught; the handler
            // unsubscribes after its first call.
            IQLogic.GetInstance().IQF.timeModel.ChangedEvent += TimeModelChanged;
            IQLogic.GetInstance().IQF.timeController.Time();
            
            if (_unixTimesWhenBoostersAvailable == null)
            {
                // One slot per enum value; a table loaded from prefs is kept as is, even if its
                // length differs.
                _unixTimesWhenBoostersAvailable = new int[Enum.GetValues(typeof(UsableItemType)).Length];
                
                for (int i=0; i<_unixTimesWhenBoostersAvailable.Length; i++)
                    _unixTimesWhenBoostersAvailable[i] = 0;
            }
        }
        
        /// <summary>
        /// Returns the number of seconds to wait until all free boosters are available
        /// </summary>
        public int GetSecondsToWaitForAllBoosters(bool ignoreNightTime = false)
        {
            // Tracks the latest future timestamp among boosters the player owns none of; expired
            // entries and owned types are skipped.
            int longestRechargeTime = 0;
            
            for (int i=0; i<_unixTimesWhenBoostersAvailable.Length; i++)
            {
                if (longestRechargeTime > _unixTimesWhenBoostersAvailable[i] || _unixTimesWhenBoostersAvailable[i] < CurrentUnixTime || Profile.GetInventory().Items[(UsableItemType)i] > 0)
                    continue;
                
                longestRechargeTime = _unixTimesWhenBoostersAvailable[i];
            }
            
            // Should wait until 8 AM if it will end at night
            if (longestRechargeTime > 0 && ignoreNightTime)
            {
                // Passing true is what applies this shift. Example: at 20:00 with a refill three
                // hours away, available is 23:00, so next becomes 8:00 the following day and the
                // result is 43200 seconds.
                DateTime local = DateTime.Now.ToLocalTime();
                DateTime available = local.AddSeconds(longestRechargeTime - CurrentUnixTime);
                
                if (available.Hour < 8 || available.Hour >= 22)
                {
                    DateTime next = available;
                    
                    // A refill at 22:00 or later waits until 8:00 the day after it. One before 8:00
                    // waits until 8:00 on the refill's own date.
                    if (available.Hour >= 22)
                        next = next.AddDays(1d);
                    
                    next = next.Date.AddHours(8);
                    
                    return (int)(next - local).TotalSeconds;
                }
            }
            
            // With no pending refill longestRechargeTime stays 0, so this returns minus
            // CurrentUnixTime, a negative value.
            return longestRechargeTime - CurrentUnixTime;
        }
        
        public int GetBoosterNextAvailability(UsableItemType boosterType)
        {
            // Before Init the table is null and this reports int.MaxValue; a type with no slot
            // reports 0.
            if (_unixTimesWhenBoostersAvailable == null)
                return int.MaxValue;
            
            int boosterAvailability = 0;
            
            for (int i=0; i<_unixTimesWhenBoostersAvailable.Length; i++)
            {
                if (!i.Equals((int)boosterType))
                    continue;
                
                boosterAvailability = _unixTimesWhenBoostersAvailable[i];
                break;
            }
            
            return boosterAvailability;
        }
        
        public int SetBoosterNextAvailability(UsableItemType boosterType)
        {
            // Needs Init first, since the table is indexed directly.
            int availabilityTimestamp = CurrentUnixTime + DataManager.GetItemData(boosterType).RechargeTime;
            for (int i=0; i<_unixTimesWhenBoostersAvailable.Length; i++)
            {
                if (!i.Equals((int)boosterType))
                    continue;
                
                _unixTimesWhenBoostersAvailable[i] = availabilityTimestamp;
                break;
            }
            
            SaveBoostersAvailability();
            
            return availabilityTimestamp;
        }
        
        void SetAllBoostersAvailable()
        {
            if (_unixTimesWhenBoostersAvailable == null)
                return;
            
            for (int i=0; i<_unixTimesWhenBoostersAvailable.Length; i++)
                _unixTimesWhenBoostersAvailable[i] = CurrentUnixTime;
            
            SaveBoostersAvailability();
        }
        
        void SaveBoostersAvailability()
        {
            // Saves the static instance, which is this object when it came from GetInstance.
            DataManager.SaveObject<FreeBoosterManager>(_instance, "BRIRAVEL::FREEBOOSTERS", false);
        }
        
        void TimeModelChanged()
        {
            // Unsubscribing here means later time updates don't move the clock anchor.
            IQLogic.GetInstance().IQF.timeModel.ChangedEvent -= TimeModelChanged;
            _unixTimeAtStart = IQLogic.GetInstance().IQF.timeModel.UnixTime;
        }
    }
}
