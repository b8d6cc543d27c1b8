using System;
using BriraVel;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaRatePopupTests
{
	public MetaRatePopupTests()
	{
		TestReset.Run();
	}

	// A signed-in player is asked to rate the game once per interval of started battles; "later"
	// asks again after the next interval, "rate" opens the store page and ends the asking.
	[Fact]
	public void RatePopupComesPerIntervalUntilRated()
	{
		using (var game = new MetaGame())
		{
			int interval = DataManager.GetSettings().RateGamePopupInterval;
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-rate-" + Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			// A new player's first day of the daily reward comes first.
			Assert.True(game.Until(() => game.OpenPopup == "daily_reward", 20));
			game.Run("tap CloseButton", "wait 3");
			Assert.Equal("none", game.OpenPopup);

			MetaStats stats = Profile.GetAchievements().MetaStats;
			stats.BattlesStarted = interval;
			Assert.True(game.Until(() => game.OpenPopup == "rate_our_game", 10));
			game.Run("tap LaterButton", "wait 3");
			Assert.Equal("none", game.OpenPopup);

			stats.BattlesStarted = 2 * interval;
			Assert.True(game.Until(() => game.OpenPopup == "rate_our_game", 10));
			game.Run("tap RateButton", "wait 1");
			Assert.Equal(int.MaxValue, PlayerPrefs.GetInt("BRIRAVEL::RATEMENEXTTIME"));

			stats.BattlesStarted = 100;
			game.Run("wait 4");
			Assert.Equal("none", game.OpenPopup);
		}
	}
}
