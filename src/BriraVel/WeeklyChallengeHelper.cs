/*
 * Tracks the weekly challenge for the local player, using server values from the IQ front end when
 * authenticated and locally computed or profile-saved values otherwise. Round IDs and the time to
 * the next reset come from the server's authentication model online, or from whole weeks counted
 * since a fixed epoch offline. The best score for each wave is kept in the profile's weekly stats.
 * TrySetScore compares a finished battle against the current score, stores it, submits it online
 * and reports analytics. One-shot triggers gate the daily reward, royal status and login prompt
 * popups, two of them through static flags that last for the app session, while the tutorial flags
 * persist in player prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IQ;
using IQ.JSON;
using UnityEngine;

namespace BriraVel
{
    public static class WeeklyChallengeHelper
    {        
        /// <summary>
        /// Offline weeks are counted from this Unix time, so offline round 0 is the first week
        /// after it and every reset falls at the same weekday and hour.
        /// </summary>
        private static long _iqEpoch = DateTimeExtensions.ConvertToUnix(new DateTime(1970, 1, 5, 5, 0, 0));        
        /// <summary>
        /// Seven days of seconds, kept as a double so the divisions below are done in floating
        /// point before the int cast truncates.
        /// </summary>
        private const double _secondsInWeek = 604800;
        /// <summary>
        /// Player prefs keys; a missing key reads as true, so each tutorial shows until its Mark
        /// method stores false.
        /// </summary>
        private const string PP_BattleTutorial = "BRIRAVEL::TUTORIAL::BATTLE";
        private const string PP_WeaponDockTutorial = "BRIRAVEL::TUTORIAL::WEAPONDOCK";

        private static IQFrontHTTP IQF { get { return IQLogic.GetInstance().IQF; } }
        /// <summary>
        /// Read from the profile on every access, so changes made through it persist only once
        /// SaveProfile is called.
        /// </summary>
        private static WeeklyChallengeSavedStats Stats { get { return Profile.GetCommonData().WeeklyStats; } }        

        /// <summary>
        /// Needs both the authenticated flag and a loaded own user, so a session whose user is not
        /// loaded yet is treated as offline.
        /// </summary>
        public static bool IsAuthenticated
        {
            get { return IQF.authenticationModel.Authenticated && IQF.playersModel.GetOwnUser() != null; }
        }       

        /// <summary>
        /// Seconds until the weekly reset, from the server when online, else computed from the
        /// local clock.
        /// </summary>
        public static int GetWeeklyResetInLeftTime()
        {
            return IsAuthenticated ? IQF.authenticationModel.WeeklyResetIn : GetOfflineWeeklyResetIn();
        }

        public static Tuple<int, int, int, int> GetWeeklyResetInParsedTimeSegments()
        {
            return Localizator.ParseSecondsToTimeSegments(GetWeeklyResetInLeftTime());
        }

        private static int GetCurrentRoundID()
        {
            return IsAuthenticated ? IQF.authenticationModel.RoundID : GetOfflineRoundID();
        }

        /// <summary>
        /// Online and offline round IDs are saved separately in the weekly stats.
        /// </summary>
        private static int GetSavedRoundID()
        {
            return IsAuthenticated ? Stats.RoundID : Stats.OfflineRoundID;
        }

        /// <summary>
        /// Keeps the best score for each wave: a lower score is ignored, while an equal or higher
        /// one is stored and the profile saved. A wave with no entry reads as 0.
        /// </summary>
        public static void SetWaveScore(int wave, int score)
        {
            if (score < GetSavedScoreForWave(wave))
                return;
            
            Stats.RoundScores[wave] = score;
            Profile.GetInstance().SaveProfile();
        }

        public static int GetSavedScoreForWave(int wave)
        {
            int score = 0;
            return Stats.RoundScores.TryGetValue(wave, out score) ? score : 0;
        }

        public static int GetSavedCurrentWave()
        {
            return Stats.GetHighestCompletedWave();
        }

        /// <summary>
        /// Online the server's score for the own user is used; offline it falls back to the saved
        /// score of the highest completed wave.
        /// </summary>
        public static int GetCurrentScore()
        {
            if (IsAuthenticated && !Utility.IsNull(IQF, IQF.playersModel, IQF.playersModel.GetOwnUser()))
            {
                return IQF.playersModel.GetOwnUser().IntScore;
            }

            return GetSavedScoreForWave(GetSavedCurrentWave());
        }

        public static bool ShouldShowBattleTutorial()
        {
            return PlayerPrefsPlus.GetBool(PP_BattleTutorial, true);
        }

        public static bool ShouldShowWeaponDockTutorial()
        {
            return PlayerPrefsPlus.GetBool(PP_WeaponDockTutorial, true);
        }

        public static void MarkShownBattleTutorial()
        {
            PlayerPrefsPlus.SetBool(PP_BattleTutorial, false);
            AnalyticsWrapper.Custom("TutorialCompletedBattle", true);
        }

        public static void MarkShownWeaponDockTutorial()
        {
            PlayerPrefsPlus.SetBool(PP_WeaponDockTutorial, false);
            AnalyticsWrapper.Custom("TutorialCompleteWeaponDock", true);
        }

        /// <summary>
        /// A record means strictly beating GetCurrentScore: for example 1200 against 1000 is a
        /// record, but 1000 against 1000 is not.
        /// </summary>
        public static bool TrySetScore(BattleStats battleStats, bool sendAnalytics = true)
        {            
            bool recordAchieved = false;
            // Compared before SetWaveScore runs, because offline GetCurrentScore reads the very
            // wave score that call may overwrite.
            if (battleStats.Score - GetCurrentScore() > 0)
            {
                recordAchieved = true;
            }

            // Stored locally in both modes, so an offline run still updates the saved best.
            SetWaveScore(battleStats.CurrentWave, battleStats.Score);

            if (IsAuthenticated)
            {
                // Sent along with the score submission, so the user, stats and scores requests go
                // in the same call.
                List<IQSingleMessage> messages = new List<IQSingleMessage> {
                   new IQSingleMessage("user", new IQUserRequest()),
                   new IQSingleMessage("stats", new IQStatsRequest(false)),
                   new IQSingleMessage("scores", new IQScoresRequest(false, IQScoresRequest.ScoreType.All, 50, false))
                };

                if (recordAchieved)
                {
                    // The wave goes out as CurrentWave + 1 and the elapsed running time is
                    // truncated to an int; a record is labelled New Record, where a defeat sends
                    // its reason.
                    IQF.scoreController.SubmitScore(battleStats.Score, battleStats.CurrentWave + 1, "New Record", null, (int)battleStats.TimeElapsedInRunningState, messages);
                    if (sendAnalytics)
                    {
                        AnalyticsWrapper.Custom("WeeklyChallenge_Victory", true,
                            AnalyticsWrapper.Param("week_id_string", "week_" + GetCurrentRoundID()),
                            AnalyticsWrapper.Param("score", battleStats.Score),
                            AnalyticsWrapper.Param("online", true));
                    }
                }
                else
                {
                    IQF.scoreController.SubmitScore(battleStats.Score, battleStats.CurrentWave + 1, battleStats.DefeatReason, null, (int)battleStats.TimeElapsedInRunningState, messages);

                    if (sendAnalytics)
                    {
                        AnalyticsWrapper.Custom("WeeklyChallenge_Defeat", true,
                            AnalyticsWrapper.Param("week_id_string", "week_" + GetCurrentRoundID()),
                            AnalyticsWrapper.Param("score", battleStats.Score),
                            AnalyticsWrapper.Param("defeat_reason", battleStats.DefeatReason),
                            AnalyticsWrapper.Param("online", true));
                    }
                }
            }
            else if (sendAnalytics)
            {
                // Offline nothing is submitted; only the same analytics events are sent, with
                // online set to false.
                if (recordAchieved)
                {
                    AnalyticsWrapper.Custom("WeeklyChallenge_Victory", false,
                        AnalyticsWrapper.Param("week_id_string", "week_" + GetCurrentRoundID()),
                        AnalyticsWrapper.Param("score", battleStats.Score),
                        AnalyticsWrapper.Param("online", false));
                }
                else
                {
                    AnalyticsWrapper.Custom("WeeklyChallenge_Defeat", false,
                        AnalyticsWrapper.Param("week_id_string", "week_" + GetCurrentRoundID()),
                        AnalyticsWrapper.Param("score", battleStats.Score),
                        AnalyticsWrapper.Param("defeat_reason", battleStats.DefeatReason),
                        AnalyticsWrapper.Param("online", false));
                }
            }

            return recordAchieved;
        }

        /// <summary>
        /// Fires when the server's consecutive-day count differs from the saved one in either
        /// direction. It saves the new count first, then invokes the callback, and returns true
        /// even without a callback. Offline it never fires.
        /// </summary>
        public static bool TryTriggerDailyReward(Action<int> OnTriggerEvent)
        {
            if (!IsAuthenticated)
            {
                return false;
            }

            var currentConscutiveDays = IQF.playersModel.GetOwnUser().consecutive_days;
            if (currentConscutiveDays == Stats.ConsecutiveDaysLoggedIn)
            {
                return false;
            }

            Stats.ConsecutiveDaysLoggedIn = currentConscutiveDays;
            Profile.GetInstance().SaveProfile();

            if (OnTriggerEvent != null)
                OnTriggerEvent(currentConscutiveDays);
            return true;
        }

        /// <summary>
        /// Always returns false and never invokes the callback.
        /// </summary>
        public static bool TryTriggerWeeklyReward(Action<int, int> OnTriggerEvent)
        {            
            return false;
        }

        /// <summary>
        /// Static, so royal status is offered at most once per app session, and the flag is set
        /// only after a king or queen was found.
        /// </summary>
        private static bool _firstRoyalStatusShown = false;
        public static bool TryTriggerRoyalStatus(Action<IQ.Player, IQ.Player> OnTriggerEvent)
        {
            if (!IsAuthenticated || _firstRoyalStatusShown)
            {
                return false;
            }

            Player kingObject;
            Player queenObject;
            var scores = IQF.scoreModel.GetCityScores(40);              //Get a bigger amount than the default (20)
            // Either out value may be null; the popup is offered when at least one of them exists.
            IQF.scoreModel.GetKingAndQueen(scores, out kingObject, out queenObject);
            if (kingObject == null && queenObject == null)
            {
                return false;
            }

            _firstRoyalStatusShown = true;
            if (OnTriggerEvent != null)
                OnTriggerEvent(kingObject, queenObject);
            return true;
        }

        /// <summary>
        /// Public and static, so other code can reset it; it is set on the first offline call,
        /// after which every call returns false.
        /// </summary>
        public static bool FirstFBMotivationalShown = false;
        public static bool TryTriggerFBMotivational()
        {
            if (IsAuthenticated || FirstFBMotivationalShown)                                      //If already logged in or was already triggered
            {
                return false;
            }
            FirstFBMotivationalShown = true;
            return true;
        }

        /// <summary>
        /// Clears the weekly stats and persists the cleared profile immediately.
        /// </summary>
        public static void ResetSavedData()
        {
            Stats.ClearData();
            Profile.GetInstance().SaveProfile();
        }

        /// <summary>
        /// Whole weeks since the epoch: for example 1,300,000 seconds after it gives 1,300,000 /
        /// 604,800 = 2.15, which truncates to round 2.
        /// </summary>
        public static int GetOfflineRoundID(long? unixTime = null)
        {
            long seconds = unixTime.HasValue ? unixTime.Value : TimeManager.GetCurrentTime();
            return (int)((seconds - _iqEpoch) / _secondsInWeek);
        }

        /// <summary>
        /// Seconds left in the current offline round: continuing the example, round 2 ends at 3 ×
        /// 604,800 = 1,814,400 seconds, which leaves 514,400.
        /// </summary>
        public static int GetOfflineWeeklyResetIn(long? unixTime = null)
        {
            long seconds = unixTime.HasValue ? unixTime.Value : TimeManager.GetCurrentTime();
            long secondsForNextRoundIdReset = (long)((GetOfflineRoundID(seconds) + 1) * _secondsInWeek); //When counting seconds in epoch time the next resetTime is calculated by adding the passed weeks
            long secondsSinceEpoch = (seconds - _iqEpoch); //Seconds since current epoch date
            long weeklyResetIn = secondsForNextRoundIdReset - secondsSinceEpoch; //Current time remaining for next epoch round reset
            return (int)weeklyResetIn;
        }
    }
}
