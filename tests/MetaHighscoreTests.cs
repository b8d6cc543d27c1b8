using System;
using System.Linq;
using BriraVel;
using Facebook.Unity;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaHighscoreTests
{
	static int Rows()
	{
		return UnityEngine.Object.FindObjectsOfType<WeeklyChallengeScoreDisplay>().Count(d => d.gameObject.activeInHierarchy);
	}

	// Signed in, the lobby's board ranks the player among friends (with the imaginary fly
	// generals), city, country and world, for this week and the last.
	[Fact]
	public void BoardShowsEachScopeAndWeek()
	{
		using (var game = new MetaGame())
		{
			Assert.True(game.Until(() => IQ.ConnectionChecker.Instance.IsConnected));
			FB.Init("meta-scores-" + Guid.NewGuid().ToString("N"), true, true, true, false, true, null, "en_US", null, null);
			game.Run("tap FacebookLoginButton");
			Assert.True(game.Until(() => WeeklyChallengeHelper.IsAuthenticated));
			int generals = ImaginaryPlayerManager.GetImaginaryIQFriends().Count;
			Assert.True(game.Until(() => Rows() == generals + 1, 10));
			Assert.Contains("Name: Player", game.Run("screen"));

			var board = UnityEngine.Object.FindObjectOfType<WeeklyChallengeScoreDisplayController>();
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
