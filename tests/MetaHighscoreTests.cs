using System;
using System.Linq;
using BriraVel;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaHighscoreTests
{
	public MetaHighscoreTests()
	{
		TestReset.Run();
	}

	static int Rows()
	{
		return UnityEngine.Object.FindObjectsOfType<WeeklyChallengeScoreDisplay>().Count(d => d.gameObject.activeInHierarchy);
	}

	// Signed in, the lobby's board ranks the player, with the player's picture, among friends
	// (with the imaginary fly generals), city, country and world, for this week and the last.
	[Fact]
	public void BoardShowsEachScopeAndWeek()
	{
		using (var game = new MetaGame())
		{
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-scores-" + Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => WeeklyChallengeHelper.IsAuthenticated));
			// The board opens on the settings' default list (the country), with the player's flag.
			var board = UnityEngine.Object.FindObjectOfType<WeeklyChallengeScoreDisplayController>();
			Assert.True(game.Until(() => board.Type == HighScoreType.COUNTRY && Rows() == 1, 10));
			Assert.Contains("Name: Player", game.Run("screen"));
			var own = UnityEngine.Object.FindObjectsOfType<WeeklyChallengeScoreDisplay>().Single(d => d.gameObject.activeInHierarchy);
			Assert.True(game.Until(() => own.Picture.texture is Texture2D picture && picture.EncodeToPNG().Length > 0, 10));

			int generals = ImaginaryPlayerManager.GetImaginaryIQFriends().Count;
			game.Run("tap TabFRIENDS", "wait 1");
			Assert.Equal(generals + 1, Rows());
			Assert.Contains("Gen. Buzzkill", game.Run("screen"));

			foreach (string tab in new[] { "TabCITY", "TabCOUNTRY", "TabWORLD" })
			{
				game.Run("tap " + tab, "wait 1");
				Assert.Equal(tab.Substring(3), board.Type.ToString());
				Assert.True(Rows() >= 1);
			}

			game.Run("tap ToggleWeek/ToggleItem", "wait 1");
			Assert.True(board.ScoreCarousel.gameObject.activeSelf);
			Assert.True(Rows() >= 1);
		}
	}
}
