/*
 * Tracks the player's achievement progress and claim state. AchievementStats keeps one Achievement
 * per ID, created on first lookup, and each Achievement reads its tier targets and rewards from
 * DataManager's definitions by ID. Every progress change or claim re-reports tier progress to the
 * social platform.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using System.ComponentModel;
using System.Linq;
using UnityEngine;


namespace BriraVel
{

	public class AchievementStats
	{
		public List<Achievement> Achievements;
		
		public MetaStats MetaStats = new MetaStats();
		
		public AchievementStats() 
		{
		}
		
		/// <summary>
		/// Creates the list and any missing entry on demand, so callers never get null and each ID
		/// appears only once.
		/// </summary>
		public Achievement GetAchievement(string achievementID)
		{
			if (this.Achievements == null)
			{
				this.Achievements = new List<Achievement>();
			}
			
			for(int i = 0; i < this.Achievements.Count; i++)
			{
				if (this.Achievements[i].AchievementID == achievementID)
					return this.Achievements[i];
			}

			Achievement newAch = new Achievement() { AchievementID = achievementID};		
			this.Achievements.Add(newAch);
			return newAch;
		}

		public void AddProgress(string achievementID, int progress)
		{
			Achievement achievement = this.GetAchievement(achievementID);
			achievement.AddProgress(progress);
		}

		public void SetProgress(string achievementID, int progress)
		{
			Achievement achievement = this.GetAchievement(achievementID);
			achievement.SetProgress(progress);
		}
	}

	public class Achievement
	{
		public string AchievementID;

		[DefaultValue(0)]
		public int LatestClaimedLevel;

		[DefaultValue(0)]
		public int Progress;

		public Achievement() 
		{
		}

		/// <summary>
		/// Linear search by ID; returns null when no definition matches.
		/// </summary>
		private AchievementData GetData ()
		{
			foreach (AchievementData a in DataManager.GetAchievementsData()) {
				if (a.AchievementID == this.AchievementID) {
					return a;
				}
			}
			return null;
		}

		public float AddProgress(int amount)
		{
			return this.SetProgress (this.Progress + amount);
		}

		public float SetProgress(int progress)
		{
			this.Progress = progress;
			this.UpdateSocialPlatformStatus();
			return this.Progress;
		}

		public bool TryToClaim()
		{
			if (!IsClaimable())
			{
				return false;
			}

			// Surplus progress carries over: 130 progress against a target of 100 leaves 30 for
			// the next tier.
			var claimAmount = Utility.ArrayGet(this.GetData().TargetValues, this.LatestClaimedLevel);
			this.LatestClaimedLevel = Mathf.Min(this.LatestClaimedLevel + 1, this.GetData().TargetValues.Length);
			this.Progress = Mathf.Max(this.Progress - claimAmount, 0);
			
			UpdateSocialPlatformStatus();

			return true;
		}

		public bool IsClaimable()
		{
			if (IsMaxLevel()) {
				return false;
			}
			var data = GetData ();
			var claimAmount = Utility.ArrayGet(data.TargetValues, this.LatestClaimedLevel);
			return this.Progress >= claimAmount;
		}

		public bool IsMaxLevel()
		{
			return this.LatestClaimedLevel >= this.GetData().ClaimValues.Length;
		}

		public float GetProgressRatio()
		{
			var target = Utility.ArrayGet(this.GetData().TargetValues, this.LatestClaimedLevel);
			// Not clamped, so 150 against a target of 100 gives 1.5; a zero target or a maxed
			// achievement gives 1.
			return (target == 0 || this.IsMaxLevel()) ? 1f : (float)this.Progress / (float)target;
		}

		/// <summary>
		/// Reports 100 percent for each platform ID below the claimed level, then the current ratio
		/// for the next ID if it is above zero, and stops there. With one tier claimed and ratio
		/// 0.4, ID 0 gets 100, ID 1 gets 40 and later IDs get nothing. Only as many IDs as the
		/// shorter of the two arrays are considered.
		/// </summary>
		private void UpdateSocialPlatformStatus() {
			AchievementData achievement = this.GetData();
			if(achievement == null) {
				return;
			}
			string[] achievementIDs = achievement.GetPlatformID();
			int count = Mathf.Min(achievement.TargetValues.Length, achievementIDs.Length);
			for(int i = 0; i < count; i++) {
				if(i < this.LatestClaimedLevel) {
					SocialPlatform.ReportAchievementProgress(achievementIDs[i], 100f);
				} else {
					float progress = this.GetProgressRatio();
					if(progress > 0f) {
						SocialPlatform.ReportAchievementProgress(achievementIDs[i], progress * 100f);
					}
					break;
				}
			}
		}
	}

}
