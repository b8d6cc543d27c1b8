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
	// sign in; its buttons open the settings and the
	// achievements, and Escape asks to quit the game.
	[Fact]
	public void LobbyBeesPopupChainButtonsAndQuit()
	{
		using (var game = new MetaGame())
		{
			var bees = DataManager.GetWeeklyChallengeData().GetBeeData(WeeklyChallengeHelper.GetSavedCurrentWave());
			Assert.Contains("TotalBeeCountText: " + bees.Count, game.Run("screen"));

			Assert.True(game.Until(() => game.OpenPopup == "facebook_motivational", 10));
			Assert.Contains("Text_Title: CONNECT TO FACEBOOK", game.Run("screen"));
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-lobby-" + Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap MotivationalLoginButton");
			Assert.True(game.Until(() => IQLogic.GetInstance().IQF.authenticationModel.Authenticated, 20));
			game.Run("wait 1");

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

	// Closing the last open popup fades its background tint out while the popup slides away.
	[Fact]
	public void ClosingTheLastPopupFadesItsTintOut()
	{
		using (var game = new MetaGame())
		{
			Assert.True(game.Until(() => game.OpenPopup == "facebook_motivational", 10));
			game.Run("wait 1", "tap CloseButton", "wait 0.1");
			Assert.InRange(PopUpGUIController.Instance.BackgroundFader.GetComponent<tk2dSprite>().color.a, 0.05f, 0.7f);
		}
	}
}
