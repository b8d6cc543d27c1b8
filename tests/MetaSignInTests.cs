using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using BriraVel;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaSignInTests
{
	public MetaSignInTests()
	{
		TestReset.Run();
	}

	// Each test signs in as a Facebook user of its own, so the server sees a new player.
	static void NewFacebookUser(MetaGame game, string app)
	{
		// The login button asks for the connection check's answer first.
		Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
		FB.Init(app, true, true, true, false, true, null, "en_US", null, null);
	}

	// The game's last save of the inventory has reached the server.
	static bool ServerHasHoney(int honey)
	{
		Type server = typeof(IQServer.Server);
		lock (server.GetField("_lock", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
			foreach (object user in (IList)server.GetField("_users", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
			{
				var data = (Dictionary<string, string>)user.GetType().GetField("data").GetValue(user);
				if (data.TryGetValue("BRIRAVEL::INVENTORY", out string inventory) && inventory.Contains("\"Honey\":" + honey))
					return true;
			}
		return false;
	}

	static bool SignedIn()
	{
		return IQLogic.GetInstance().IQF.authenticationModel.Authenticated;
	}

	// The lobby reports a Facebook connection to the analytics only once the player has signed in.
	[Fact]
	public void ConnectionIsReportedOnlyWhenSignedIn()
	{
		using (var game = new MetaGame())
		{
			NewFacebookUser(game, "meta-report-" + Guid.NewGuid().ToString("N"));
			Func<bool> reported = () => UnityEngine.Analytics.Analytics.Events.Exists(e => e.Key == "FacebookConnectionEvent" && (string)e.Value["status"] == "connected");
			Assert.False(reported());
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => SignedIn() && reported()));
		}
	}

	// Signing in from the lobby authenticates with the server, names the player to the analytics
	// and gives a new player the first-connect honey; on a second device with progress of its own the player picks which
	// profile to keep.
	[Fact]
	public void SignInRewardsNewPlayersAndOffersTheProfileChoice()
	{
		string app = "meta-signin-" + Guid.NewGuid().ToString("N");
		int honey, crystals;
		using (var game = new MetaGame())
		{
			NewFacebookUser(game, app);
			honey = Profile.GetInventory().Honey;
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(SignedIn));
			Assert.True(game.Until(() => Profile.GetInventory().Honey == honey + DataManager.GetWeeklyChallengeData().FacebookFirstConnectReward));
			Assert.Contains("\"Honey\":" + Profile.GetInventory().Honey, PlayerPrefs.GetString("BRIRAVEL::INVENTORY"));
			Assert.True(game.Until(() => mixpanel.Mixpanel.DistinctId != null));
			Assert.Equal(PlayerPrefs.GetString("BRIRAVEL::MIXPANEL::DISTINCTID"), mixpanel.Mixpanel.DistinctId);

			game.Run("tap ShopButton");
			game.Reach("Shop");
			game.Run("tap honey_xs", "wait 1");
			honey = Profile.GetInventory().Honey;
			crystals = Profile.GetInventory().Crystal;
			Assert.True(game.Until(() => ServerHasHoney(honey)));
		}

		// Another device: some progress of its own, then the same player signs in.
		using (var game = new MetaGame())
		{
			game.Run("tap ShopButton");
			game.Reach("Shop");
			game.Run("tap honey_s", "wait 1", "tap BackButton");
			game.Reach("Meta");
			game.Run("wait 1");

			Profile.GetWeaponProgress().Automatic.CurrentLevel = 1;
			NewFacebookUser(game, app);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => game.OpenPopup == "profile_selector"));
			var selector = UnityEngine.Object.FindObjectOfType<ProfileSelectorGUI>();
			Assert.Equal((Profile.GetWeaponProgress().Automatic.GetFixedLevel() + 1).ToString(), selector.LocalStats.AutomaticLevel.text);
			Assert.Equal(Profile.GetInventory().Honey.ToString(), selector.LocalStats.Honey.text);
			game.Run("tap SelectOnlineButton", "wait 1");
			Assert.Equal(honey, Profile.GetInventory().Honey);
			Assert.Equal(crystals, Profile.GetInventory().Crystal);
		}
	}
}
