using System;
using System.IO;
using BriraVel;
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
	// saved and each of the three boosters grows by that day's reward, up to the last day; the
	// next day's start (signed in on its own) counts and rewards the second day.
	[Fact]
	public void ConsecutiveDaysGrantBoostersAndAreSaved()
	{
		string save = Path.Combine(Path.GetTempPath(), "MetaDaily-" + Guid.NewGuid().ToString("N"));
		int[] reward;
		int barrels;
		using (var game = new MetaGame(save))
		{
			Inventory inventory = Profile.GetInventory();
			barrels = inventory.GetItemCount(UsableItemType.EXPLOSIVE_BARREL);
			reward = DataManager.GetSettings().DailyRewardAmount;

			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => game.OpenPopup == "daily_reward", 20));
			Assert.Equal(1, Profile.GetCommonData().WeeklyStats.ConsecutiveDaysLoggedIn);
			Assert.Contains("\"ConsecutiveDaysLoggedIn\":1", PlayerPrefs.GetString("BRIRAVEL::COMMONDATA"));
			Assert.Equal(barrels + reward[0], inventory.GetItemCount(UsableItemType.EXPLOSIVE_BARREL));
			barrels += reward[0];
		}

		IQServer.Server.ClockShift = TimeSpan.FromDays(1);
		using (var game = new MetaGame(save))
		{
			Assert.True(game.Until(() => game.OpenPopup == "daily_reward", 20));
			Assert.Equal(2, Profile.GetCommonData().WeeklyStats.ConsecutiveDaysLoggedIn);
			barrels += reward[1];
			Assert.Equal(barrels, Profile.GetInventory().GetItemCount(UsableItemType.EXPLOSIVE_BARREL));

			// The last day of the list.
			var daily = UnityEngine.Object.FindObjectOfType<DailyRewardController>();
			daily.Setup(reward.Length, reward);
			Assert.Equal(barrels + reward[reward.Length - 1], Profile.GetInventory().GetItemCount(UsableItemType.EXPLOSIVE_BARREL));
			Assert.True(daily.BarTip.activeSelf);
		}
		Directory.Delete(save, true);
	}
}
