/*
 * Shows the weekly reward amount and closes the popup on accept. Setup writes only the reward text
 * and does not touch the league and rank fields.
 */
using BriraVel;
using UnityEngine;

public class WeeklyChallengeWeeklyReward : MonoBehaviour 
{
    public tk2dTextMesh League;
    public tk2dTextMesh Rank;
    public tk2dTextMesh Reward;

    public void Setup(WeeklyChallengeData weeklyData, int score, int reward)
    {
        Reward.text = reward.ToString();
    }

    private void OnClick_AcceptReward()
    {
        Debug.Log("Accept weekly reward");
        PopUpGUIController.Instance.Close();
    }
}
