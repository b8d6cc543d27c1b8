/*
 * Writes the first-connect reward amount from weekly challenge data into two sets of text meshes,
 * once with a leading plus and once bare, on enable and whenever Setup is called.
 */
using UnityEngine;
using BriraVel;

public class FBLoginRewardInit : MonoBehaviour {	
	
	public tk2dTextMesh[] RewardAmountWithPlusSign;
	public tk2dTextMesh[] RewardAmount;

	public void OnEnable() {
		UpdateText();
	}

	public void Setup() {
		UpdateText();
	}
	
	/// <summary>
	/// Null arrays are skipped; an amount of 21 shows as "+21" and "21".
	/// </summary>
	void UpdateText() {
		int amount = DataManager.GetWeeklyChallengeData().FacebookFirstConnectReward;
		if (RewardAmountWithPlusSign != null) {
			for (int i=0; i < RewardAmountWithPlusSign.Length; i++) {
				RewardAmountWithPlusSign[i].text = this.AmountToFormattedString(amount);
			}
		}
		if (RewardAmount != null) {
			for (int i=0; i < RewardAmount.Length; i++) {
				RewardAmount[i].text = amount.ToString();
			}
		}
	}

	private string AmountToFormattedString(int amount) {
		return string.Format("+" + amount);
	}
}
