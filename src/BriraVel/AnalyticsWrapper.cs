/*
 * Sends gameplay events to Unity Analytics, and also to Mixpanel when the caller asks for it and
 * the signed-in player's account allows it. Custom is the single sending path. Callers build
 * Parameter objects through Param, and Custom turns them into a dictionary and posts it to Unity.
 * Custom then converts the same dictionary into a Mixpanel value. The currency, booster, ad and
 * device helpers fix event names and parameter keys, add totals read from the profile where
 * relevant, and always request Mixpanel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BriraVel
{
    public class AnalyticsWrapper
    {
        /// <summary>
        /// True only when the player is authenticated and their own user record is present, and
        /// then it returns that user's mixpanel flag. Every other case yields false.
        /// </summary>
        private static bool shouldSendToMixpanel
        {
            get
            {
                IQ.IQFrontHTTP iqf = IQLogic.GetInstance().IQF;
                if(iqf.authenticationModel.Authenticated &&
                   !Utility.IsNull(iqf.playersModel) && !Utility.IsNull(iqf.playersModel.GetOwnUser()))
                {
                    return iqf.playersModel.GetOwnUser().mixpanel;
                }

                return false;
            }
        }

        public static void Custom(string eventId, bool sendToMixPanel, params Parameter[] parameters)
        {
            Dictionary<string, object> dictArgs = new Dictionary<string, object>();
            // Only 10 parameters are accepted. With 11, indices 0 to 9 are added, index 10 raises
            // a warning naming that parameter, and the method returns before anything is sent to
            // Unity or Mixpanel. A repeated Id makes Dictionary.Add throw.
            for (int i = 0; i < parameters.Length; i++)
            {
                Parameter parameter = parameters[i];
                if (i < 10)
                {
                    dictArgs.Add(parameter.Id, parameter.Value);
                    continue;
                }

                RaiseUnityWarning(UnityEngine.Analytics.AnalyticsResult.TooManyItems, eventId, parameter.Id, parameter.Value);
                return;
            }

            var result = UnityEngine.Analytics.Analytics.CustomEvent(eventId, dictArgs);

            // A non-Ok result from Unity is only logged, so Mixpanel is still tried afterwards.
            if (result != UnityEngine.Analytics.AnalyticsResult.Ok)
            {
                RaiseUnityWarning(result, eventId);
            }

            // Both conditions must hold: the player's account flag and the caller's sendToMixPanel
            // argument.
            if(shouldSendToMixpanel && sendToMixPanel)
            {
                mixpanel.Mixpanel.Track(eventId, DictToMixpanelValue(dictArgs));
            }
        }

        /// <summary>
        /// Only string, float, double and bool values are copied across; a value of any other type
        /// is left out of the result.
        /// </summary>
        private static mixpanel.Value DictToMixpanelValue(Dictionary<string, object> dictArgs)
        {
            mixpanel.Value result = new mixpanel.Value();
            foreach(KeyValuePair<string, object> kvp in dictArgs)
            {
                if(kvp.Value is string)
                {
                    result[kvp.Key] = kvp.Value.ToString();
                }
                else if(kvp.Value is float)
                {
                    result[kvp.Key] = (float)kvp.Value;
                }
                else if(kvp.Value is double)
                {
                    result[kvp.Key] = (double)kvp.Value;
                }
                else if(kvp.Value is bool)
                {
                    result[kvp.Key] = (bool)kvp.Value;
                }
            }
            return result;
        }

        public static void HoneyGain(int amount, string source)
        {
            Custom(
                "CurrencyHoneyRewarded",
                true,
                Param("gained_amount", amount),
                Param("total_amount", Profile.GetAchievements().MetaStats.HoneyGained),
                Param("source", source)
                );
        }

        public static void HoneyUsed(int amount, string target)
        {
            Custom(
                    "CurrencyHoneyUsed",
                    true,
                    Param("used_amount", amount),
                    Param("total_amount", Profile.GetAchievements().MetaStats.HoneySpent),
                    Param("target", target)
                );
        }

        public static void CrystalGain(int amount, string source)
        {
            Custom(
                "CurrencyCrystalRewarded",
                true,
                Param("gained_amount", amount),
                Param("total_amount", Profile.GetAchievements().MetaStats.CrystalsGained),
                Param("source", source)
            );
        }

        public static void CrystalUsed(int amount, string target)
        {
            Custom(
                "CurrencyCrystalUsed",
                true,
                Param("used_amount", amount),
                Param("total_amount", Profile.GetAchievements().MetaStats.CrystalsSpent),
                Param("target", target)
            );
        }

        public static void AdWatched(string type)
        {
            Custom(
                "AdWatched",
                true,
                Param("type", type)
            );
        }
        
        /// <summary>
        /// Unity Analytics does not accept more than 10 parameters per event. This method sends the
        /// amount twice, as text and as a number; for example, amount 5 gives
        /// received_amount_string "amount_5" and received_amount 5. Types other than the three
        /// listed send nothing.
        /// </summary>
        public static void BoosterGain(UsableItemType type, int amount, string source)
        {
            switch (type)
            {
                case UsableItemType.SCYTHE_WHEEL:
                    Custom(
                        "Booster_Scythe_Gained",
                        true,
                        Param("received_amount_string", "amount_" + amount),
                        Param("source", source),
                        Param("received_amount", amount)
                    );
                    break;
                case UsableItemType.WRECKING_BALL:
                    Custom(
                        "Booster_WreckingBall_Gained",
                        true,
                        Param("received_amount_string", "amount_" + amount),
                        Param("source", source),
                        Param("received_amount", amount)
                    );
                    break;
                case UsableItemType.EXPLOSIVE_BARREL:
                    Custom(
                        "Booster_ExplosiveBarrel_Gained",
                        true,
                        Param("received_amount_string", "amount_" + amount),
                        Param("source", source),
                        Param("received_amount", amount)
                    );
                    break;
            }
        }

        /// <summary>
        /// The level id goes out both as text, such as "level_12", and as a number; other item
        /// types produce no event.
        /// </summary>
        public static void BoosterUsed(UsableItemType type, int levelId)
        {
            switch (type)
            {
                case UsableItemType.SCYTHE_WHEEL:
                    Custom(
                        "Booster_Scythe_Used",
                        true,
                        Param("level_id_string", "level_" + levelId),
                        Param("level_id", levelId)
                        );
                    break;
                case UsableItemType.WRECKING_BALL:
                    Custom(
                        "Booster_WreckingBall_Used",
                        true,
                        Param("level_id_string", "level_" + levelId),
                        Param("level_id", levelId)
                        );
                    break;
                case UsableItemType.EXPLOSIVE_BARREL:
                    Custom(
                        "Booster_ExplosiveBarrel_Used",
                        true,
                        Param("level_id_string", "level_" + levelId),
                        Param("level_id", levelId)
                        );
                    break;
            }
        }

        public static void SendDeviceInfo()
        {
            Custom(
                "ApplicationStarted",
                true,
                Param("platform", Application.platform.ToString()),
                Param("device_model", SystemInfo.deviceModel),
                Param("resolution", Screen.currentResolution.ToString()),
                Param("version", "1.2.4")
                );
        }

        private static void RaiseUnityWarning(UnityEngine.Analytics.AnalyticsResult result, string eventId, string parameterId = null, object parameterValue = null)
        {
            Debug.LogWarningFormat("Error >{0}< for event id >{1}", result, eventId);
            // The parameter detail line is only logged when both the id and the value are
            // non-null, which is the case for the too-many-parameters warning from Custom.
            if (parameterId != null && parameterValue != null)
            {
                Debug.LogWarning("Invalid parameter " + parameterId + " with value " + parameterValue);
            }
        }

        public static Parameter Param(string paramId, object paramValue)
        {
            return new Parameter(paramId, paramValue);
        }
        
        /// <summary>
        /// Holds one event field; the private setters leave Id and Value fixed after construction.
        /// </summary>
        public class Parameter
        {
            public Parameter(string id, object value)
            {
                Id = id;
                Value = value;
            }

            public string Id { get; private set; }
            public object Value { get; private set; }
        }
    }
}
