/*
 * Decides when to ask the player to rate the game and handles the prompt's three buttons. A stored
 * battle count gates the prompt: "Never" and "Rate" set it to int.MaxValue, which stops all later
 * prompts, while "Later" leaves the next count set by ShouldShow.
 */
using BriraVel;
using UnityEngine;

public class RateGamePopup : MonoBehaviour
{
    /// <summary>
    /// Returns false unless the profile is loaded, the interval is positive and the feature is on.
    /// With interval 5 and nothing stored, it shows once BattlesStarted reaches 5 and then stores
    /// 10.
    /// </summary>
    public static bool ShouldShow()
    {
        if (!Profile.Loaded || DataManager.GetSettings().RateGamePopupInterval <= 0 || !DataManager.GetSettings().Features.RateGamePopup)
        {
            return false;
        }
        int interval = DataManager.GetSettings().RateGamePopupInterval;
        if (PlayerPrefsPlus.GetInt("BRIRAVEL::RATEMENEXTTIME", 0) != int.MaxValue && PlayerPrefsPlus.GetInt("BRIRAVEL::RATEMENEXTTIME", interval) <= Profile.GetAchievements().MetaStats.BattlesStarted)
        {
            PlayerPrefsPlus.SetInt("BRIRAVEL::RATEMENEXTTIME", Profile.GetAchievements().MetaStats.BattlesStarted + interval);
            return true;
        }
        return false;
    }

    // OnClick - "Never"
    void OnClick_Never()
    {
        PlayerPrefsPlus.SetInt("BRIRAVEL::RATEMENEXTTIME", int.MaxValue);
        PopUpGUIController.Instance.Close();
        BriraVel.AnalyticsWrapper.Custom("RateGame", false, BriraVel.AnalyticsWrapper.Param("status", "Never"));
    }
    // OnClick - "Later"
    void OnClick_Later()
    {
        BriraVel.AnalyticsWrapper.Custom("RateGame", false, BriraVel.AnalyticsWrapper.Param("status", "Later"));
        PopUpGUIController.Instance.Close();
    }
    // OnClick - "Rate"
    void OnClick_Rate()
    {
        PlayerPrefsPlus.SetInt("BRIRAVEL::RATEMENEXTTIME", int.MaxValue);
        BriraVel.AnalyticsWrapper.Custom("RateGame", false, new []{BriraVel.AnalyticsWrapper.Param("status", "Rated")});
        Application.OpenURL("market://details?id=com.RenveRa.BriraVel");
        PopUpGUIController.Instance.Close();
    }
}
