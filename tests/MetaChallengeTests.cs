using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using BriraVel;
using Facebook.Unity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaChallengeTests
{
	public MetaChallengeTests()
	{
		TestReset.Run();
	}

	// Another player of the game: signs in and sends this week's score as its own client would.
	static void OtherPlayer(string token, int score)
	{
		using (var http = new HttpClient())
		{
			string salt = (string)Call(http, "auth", token, new JObject(), null)["data"]["salt"];
			Call(http, "score", token, new JObject { { "score", score } }, salt);
		}
	}

	static JObject Call(HttpClient http, string method, string token, JObject data, string salt)
	{
		string body = new JObject { { "method", method }, { "data", data }, { "access_token", token } }.ToString(Formatting.None);
		var request = new HttpRequestMessage(System.Net.Http.HttpMethod.Post, "http://" + IQ.Config.APIDOMAIN + "/api/1/" + method) { Content = new StringContent(body) };
		if (salt != null)
			request.Headers.Add("X-signature", Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("1" + body + salt))).ToLower());
		return JObject.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
	}

	// Signed in, the player is shown the city's royal status. The end screen's board ranks the
	// battle's score among the friends and the fly generals; back in the lobby the player
	// challenges one of the two friends the battle beat (a Facebook app request through the
	// server) and takes the challenge reward.
	[Fact]
	public void OutscoredFriendIsChallengedAndRewarded()
	{
		using (var game = new MetaGame())
		{
			string id = Guid.NewGuid().ToString("N");
			OtherPlayer("friend-a-" + id, 1);
			OtherPlayer("friend-b-" + id, 2);
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-challenge-" + id, true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => WeeklyChallengeHelper.IsAuthenticated));
			// The two friends are the city's king and queen. The daily reward comes after it, or
			// before it when the city's scores come in after the first round of popups.
			bool royal = false, daily = false;
			while (!royal || !daily)
			{
				Assert.True(game.Until(() => game.OpenPopup == "royal_status" || game.OpenPopup == "daily_reward", 10));
				if (game.OpenPopup == "royal_status")
				{
					Assert.False(royal);
					Assert.Contains("Location: HELSINKI", game.Run("screen"));
					var status = UnityEngine.Object.FindObjectOfType<WeeklyChallengeRoyalStatusController>();
					Assert.False(status.King.Invite.activeSelf || status.Queen.Invite.activeSelf);
					game.Run("tap RoyalCloseButton", "wait 1");
					royal = true;
				}
				else
				{
					Assert.False(daily);
					game.Run("tap CloseButton", "wait 1");
					daily = true;
				}
			}

			PlayerPrefsPlus.SetBool("BRIRAVEL::TUTORIAL::BATTLE", false);
			PlayerPrefsPlus.SetBool("BRIRAVEL::TUTORIAL::WEAPONDOCK", false);
			Profile.GetCommonData().IntroducedFlies.AddRange(DataManager.GetFlyData().Keys);
			game.Run("tap PlayButton");
			Assert.True(game.Until(() => GameController.Instance != null && GameController.Instance.IsInitialized));
			game.Run("wait 1", "tap PlayButton");
			Assert.True(game.Until(() => GameController.Instance.GameState == GameController.State.RUNNING));
			GameController.Instance.Player.AddScore(50);
			GameController.Instance.WCController.Quit();
			Assert.True(game.Until(() => Commands.Screen().Contains("RecordValue: 50")));
			string screen = game.Run("screen");
			// The generals, the two friends and the player.
			Assert.Equal(ImaginaryPlayerManager.GetImaginaryFriends().Count + 3, Regex.Matches(screen, "RecordValue: ").Count);
			Assert.All(ImaginaryPlayerManager.GetImaginaryFriends(), g => Assert.Single(Regex.Matches(screen, "Name: " + g.Name + "\n")));
			// The lobby's challenge panel stays hidden when it starts before the server has the score.
			Assert.True(game.Until(() => IQLogic.GetInstance().IQF.playersModel.GetOwnUser().IntScore == 50));
			game.Run("wait 3", "tap ContinueButton");
			game.Reach("Meta");

			int reward = DataManager.GetWeeklyChallengeData().FacebookChallengeReward;
			int honey = Profile.GetInventory().Honey;
			var panel = UnityEngine.Object.FindObjectOfType<ChallengeIQFriendController>();
			Assert.True(panel != null && panel.Friends.All(f => f.Name.text == "Player"));
			game.Run("tap ChallengeFriend1");
			Assert.True(game.Until(() => game.OpenPopup == "facebook_challenge_reward", 10));
			Assert.True(game.Until(() => IQServer.Server.ReceivedLogs().Any(l => (string)l["message"] != null && ((string)l["message"]).StartsWith("Successfully sent Facebook AppRequest"))));
			game.Run("tap ChallengeRewardButton", "wait 1");
			Assert.Equal(honey + reward, Profile.GetInventory().Honey);
			Assert.Contains("\"Honey\":" + (honey + reward), PlayerPrefs.GetString("BRIRAVEL::INVENTORY"));
		}
	}

	// Signed in with no friends yet, the lobby's challenge panel is hidden; it shows once a later
	// friends' list (signing in again) brings friends the player has outscored.
	[Fact]
	public void ChallengePanelShowsWhenFriendsComeLater()
	{
		using (var game = new MetaGame())
		{
			string id = Guid.NewGuid().ToString("N");
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-panel-" + id, true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => WeeklyChallengeHelper.IsAuthenticated));
			game.Run("wait 1", "tap ShopButton");
			game.Reach("Shop");
			game.Run("tap BackButton");
			game.Reach("Meta");
			Assert.DoesNotContain("ChallengeFriend1", game.Run("screen"));

			OtherPlayer("friend-a-" + id, 1);
			OtherPlayer("friend-b-" + id, 2);
			OtherPlayer(AccessToken.CurrentAccessToken.TokenString, 3);
			game.Run("tap SettingsButton", "wait 1", "tap FBDisconnectButton", "wait 1", "tap ConfirmDisconnectButton", "wait 1", "tap FacebookLoginButton");
			Assert.True(game.Until(() => Commands.Screen().Contains("ChallengeFriend1"), 20));
		}
	}
}
