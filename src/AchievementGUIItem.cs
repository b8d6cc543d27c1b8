/*
 * Shows one achievement tier as a carousel row and handles claiming it. Setup pairs the static
 * AchievementData with the player's saved Achievement record, which is created on first lookup. It
 * then draws the stars, texts, progress bar and claim button from LatestClaimedLevel.
 * ClaimAchievement claims through that record, pays the honey, saves, and calls Setup again so the
 * row redraws for the next tier.
 */
using UnityEngine;

using BriraVel;

public class AchievementGUIItem : GUICarouselItem {
	public tk2dSprite[] Sprite_Stars;
	public GameObject ClaimButton;
	public tk2dTextMesh TitleText;
	public tk2dTextMesh InfoText;
	public tk2dClippedSprite ProgressBar;
	public tk2dTextMesh ProgressText;
	
	[SerializeField]
	public tk2dTextMesh ClaimValue;
	[SerializeField]
	public GameObject Reward;
	
	// These reference data across the gui object's stuff
	private AchievementData _achievementData;
	private Achievement _achievement;
	
	public void Setup(AchievementData data) {
		this._achievementData = data;
		this._achievement = Profile.GetAchievements().GetAchievement(data.AchievementID);
		
		// Stars below LatestClaimedLevel are white and the rest black, so with two tiers claimed
		// only stars 0 and 1 are lit.
		for (int i = 0; i < Sprite_Stars.Length; i++) {
			Sprite_Stars[i].SetColor(i < this._achievement.LatestClaimedLevel ? Color.white : Color.black);
		}
		
		TitleText.text = Localizator.GetValueByKey(Utility.ArrayGet(this._achievementData.TitleKeys, this._achievement.LatestClaimedLevel), Localizator.FormattingStyle.UPPERCASE);
		InfoText.text = Localizator.GetValueByKey(Utility.ArrayGet(this._achievementData.InfoKeys, this._achievement.LatestClaimedLevel));
		
		int target = Utility.ArrayGet(this._achievementData.TargetValues, this._achievement.LatestClaimedLevel);
		// Shown progress is capped at the target, so 130 against a target of 100 reads "100/100";
		// a maxed achievement shows target/target.
		ProgressText.text = this._achievement.IsMaxLevel() ? string.Format("{0}/{0}", target) : string.Format("{0}/{1}", (this._achievement.Progress < target) ? this._achievement.Progress : target, target);
		
		ProgressBar.SetWidth(this._achievement.GetProgressRatio(), 0.01f);
		
		ClaimButton.SetActive(!this._achievement.IsMaxLevel() && this._achievement.IsClaimable());
		Reward.SetActive(!this._achievement.IsMaxLevel());
		// ClaimValue is only rewritten while the button is visible; while hidden it keeps whatever
		// text it had before.
		if (ClaimButton.activeSelf) {
			ClaimValue.text = Utility.ArrayGet(this._achievementData.ClaimValues, this._achievement.LatestClaimedLevel).ToString();
		}
		
	}
	
	public void ClaimAchievement()
	{
		// Read before TryToClaim raises LatestClaimedLevel, so analytics and the honey reward both
		// use the tier being claimed, not the next one.
		int achievementLevel = _achievement.LatestClaimedLevel;
		if (_achievement.TryToClaim())
		{
			AnalyticsWrapper.Custom("AchievementClaimed", false,
				AnalyticsWrapper.Param("achievement_id", _achievement.AchievementID),
				AnalyticsWrapper.Param("claimed_level", achievementLevel)
			);
			DarkTonic.MasterAudio.MasterAudio.PlaySound("SparkleSparkle");
			int claimValue = Utility.ArrayGet(_achievementData.ClaimValues, achievementLevel);
			Profile.GetInventory().AddCurrency(claimValue, false);
			AnalyticsWrapper.HoneyGain(claimValue, "achievement_claimed");
			// Saves the honey and the claimed level.
			Profile.GetInstance().SaveProfile(true, false, true, false);
			// Redraws the row from the updated record, which hides the button unless the
			// carried-over progress already covers the next target.
			this.Setup(_achievementData);
		}
	}
}
