using System;
using BriraVel;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaDailyRewardTests
{
	public MetaDailyRewardTests()
	{
		TestReset.Run();
	}

	// After sign-in the server's count of consecutive days opens the daily reward: the day is
	// saved and each of the three boosters grows by that day's reward, up to the last day.
	[Fact]
	public void ConsecutiveDaysGrantBoostersAndAreSaved()
	{
		using (var game = new MetaGame())
		{
			Inventory inventory = Profile.GetInventory();
			int barrels = inventory.GetItemCount(UsableItemType.EXPLOSIVE_BARREL);
			int[] reward = DataManager.GetSettings().DailyRewardAmount;

			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-daily-" + Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => game.OpenPopup == "daily_reward", 20));
			Assert.Equal(1, Profile.GetCommonData().WeeklyStats.ConsecutiveDaysLoggedIn);
			Assert.Contains("\"ConsecutiveDaysLoggedIn\":1", PlayerPrefs.GetString("BRIRAVEL::COMMONDATA"));
			Assert.Equal(barrels + reward[0], inventory.GetItemCount(UsableItemType.EXPLOSIVE_BARREL));

			// The last day of the list.
			var daily = UnityEngine.Object.FindObjectOfType<DailyRewardController>();
			daily.Setup(reward.Length, reward);
			Assert.Equal(barrels + reward[0] + reward[reward.Length - 1], inventory.GetItemCount(UsableItemType.EXPLOSIVE_BARREL));
			Assert.True(daily.BarTip.activeSelf);
		}
	}
}
