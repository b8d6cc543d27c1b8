using System.IO;
using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaWeeklyTests
{
	public MetaWeeklyTests()
	{
		TestReset.Run();
	}

	// The lobby counts down to the weekly reset; a reached checkpoint is offered when the next
	// battle starts; and a new week clears the saved round data and reloads the game.
	[Fact]
	public void ResetTimerCheckpointsAndWeeklyReset()
	{
		string save = Path.Combine(Path.GetTempPath(), "MetaWeekly-" + System.Guid.NewGuid().ToString("N"));
		WeeklyChallengeData data;
		int round;
		using (var game = new MetaGame(save))
		{
			var left = WeeklyChallengeHelper.GetWeeklyResetInParsedTimeSegments();
			string screen = game.Run("screen");
			Assert.Contains("Days: " + left._1, screen);
			Assert.Contains("Hours: " + left._2, screen);

			WeeklyChallengeHelper.MarkShownBattleTutorial();
			WeeklyChallengeHelper.MarkShownWeaponDockTutorial();
			data = DataManager.GetWeeklyChallengeData();
			int wave = data.GetNextCheckpoint(0)._2;
			for (int i = 0; i <= wave; i++)
				WeeklyChallengeHelper.SetWaveScore(i, 100 * (i + 1));
			int checkpoint = data.GetCheckpoint(wave);
			Assert.True(checkpoint > 0);

			game.Run("tap PlayButton");
			game.Reach("Battle");
			Assert.True(game.Until(() => GameController.Instance.IsInitialized));
			game.Run("wait 1", "tap PlayButton", "wait 1");
			Assert.Equal("weekly_challenge_wave_select", game.OpenPopup);
			game.Run("tap CurrentCheckpointButton", "wait 2");
			Assert.Equal(checkpoint, GameController.Instance.WCController.WaveIndex);

			// The save is from last week.
			Assert.True(game.Until(() => TimeManager.Loaded));
			round = WeeklyChallengeHelper.GetOfflineRoundID();
			Profile.GetCommonData().WeeklyStats.OfflineRoundID = round - 1;
			Profile.GetInstance().SaveProfile();
		}
		using (var game = new MetaGame(save))
		{
			// The reset reloads the game once the server's time says the week is over.
			Assert.True(game.Until(() => Profile.Loaded && Profile.GetCommonData().WeeklyStats.OfflineRoundID == round));
			Assert.Empty(Profile.GetCommonData().WeeklyStats.RoundScores);
			Assert.Contains("\"OfflineRoundID\":" + round, PlayerPrefs.GetString("BRIRAVEL::COMMONDATA"));
		}
		Directory.Delete(save, true);
	}
}
