/*
 * Shows the configured invite reward each time it is enabled. On click it adds that amount to the
 * currency, saves the profile and closes the popup.
 */
using UnityEngine;
using IQ;

using BriraVel;

public class FBInvitePopup : MonoBehaviour 
{
    public tk2dTextMesh RewardAmount;

    private void OnEnable()
    {
        RewardAmount.text = BriraVel.DataManager.GetWeeklyChallengeData().FacebookInviteReward.ToString();
    }

    private void OnClick_RewardAndClose()
    {
        Profile.GetInventory().AddCurrency(BriraVel.DataManager.GetWeeklyChallengeData().FacebookInviteReward);
        Profile.GetInstance().SaveProfile(false, false, true, false);
        PopUpGUIController.Instance.Close();
    }
}
