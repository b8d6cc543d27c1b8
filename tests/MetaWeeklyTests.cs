using System;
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

	// The lobby counts down to the weekly reset; started in the next week, the game clears the
	// round data it saved last week and reloads.
	[Fact]
	public void ResetTimerAndWeeklyReset()
	{
		string save = Path.Combine(Path.GetTempPath(), "MetaWeekly-" + Guid.NewGuid().ToString("N"));
		int round;
		using (var game = new MetaGame(save))
		{
			var left = WeeklyChallengeHelper.GetWeeklyResetInParsedTimeSegments();
			string screen = game.Run("screen");
			Assert.Contains("Days: " + left._1, screen);
			Assert.Contains("Hours: " + left._2, screen);

			// A battle's first wave.
			WeeklyChallengeHelper.SetWaveScore(0, 100);
			round = WeeklyChallengeHelper.GetOfflineRoundID();
		}

		IQServer.Server.ClockShift = TimeSpan.FromDays(7);
		using (var game = new MetaGame(save))
		{
			// The reset reloads the game once the server's time says the week is over.
			Assert.True(game.Until(() => Profile.Loaded && Profile.GetCommonData().WeeklyStats.OfflineRoundID == round + 1));
			Assert.Empty(Profile.GetCommonData().WeeklyStats.RoundScores);
			Assert.Contains("\"OfflineRoundID\":" + (round + 1), PlayerPrefs.GetString("BRIRAVEL::COMMONDATA"));
		}
		Directory.Delete(save, true);
	}
}
