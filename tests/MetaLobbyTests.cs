using System;
using BriraVel;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaLobbyTests
{
	public MetaLobbyTests()
	{
		TestReset.Run();
	}

	// The lobby shows the bees of the reached wave; its popup chain asks a signed-out player to
	// sign in, then hands out the bonus boosters; its buttons open the settings and the
	// achievements, and Escape asks to quit the game.
	[Fact]
	public void LobbyBeesPopupChainButtonsAndQuit()
	{
		using (var game = new MetaGame())
		{
			BonusBoosterPopupController.ClaimableBoosters[UsableItemType.SCYTHE_WHEEL] = 2;
			int wheels = Profile.GetInventory().GetItemCount(UsableItemType.SCYTHE_WHEEL);

			var bees = DataManager.GetWeeklyChallengeData().GetBeeData(WeeklyChallengeHelper.GetSavedCurrentWave());
			Assert.Contains("TotalBeeCountText: " + bees.Count, game.Run("screen"));

			Assert.True(game.Until(() => game.OpenPopup == "facebook_motivational", 10));
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-lobby-" + Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap MotivationalLoginButton");
			Assert.True(game.Until(() => game.OpenPopup == "bonus_booster", 20));
			Assert.Equal(wheels + 2, Profile.GetInventory().GetItemCount(UsableItemType.SCYTHE_WHEEL));
			game.Run("tap CloseButton", "wait 1");

			game.Run("tap SettingsButton", "wait 1");
			Assert.Equal("settings", game.OpenPopup);
			game.Run("tap CloseButton", "wait 1", "tap AchievementsButton", "wait 1");
			Assert.Equal("achievements", game.OpenPopup);
			game.Run("tap CloseButton", "wait 1", "key Escape", "wait 1");
			Assert.Equal("quit", game.OpenPopup);
			game.Run("tap QuitGameButton");
			Assert.True(EngineHost.QuitRequested);
		}
	}
}
