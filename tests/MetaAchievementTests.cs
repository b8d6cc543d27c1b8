using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaAchievementTests
{
	public MetaAchievementTests()
	{
		TestReset.Run();
	}

	// A battle's stats count towards the achievements (Profile.UpdateAchievements is what the
	// battle's end calls); the list shows them, and the claim pays the honey and is saved.
	[Fact]
	public void BattleProgressIsListedAndClaimedForHoney()
	{
		using (var game = new MetaGame())
		{
			Profile.UpdateAchievements(new BattleStats { MeleeKills = 60 });
			int honey = Profile.GetInventory().Honey;

			string screen = game.Run("tap AchievementsButton", "wait 1", "screen");
			Assert.Contains("ProgressText: 50/50", screen);
			Assert.Contains("ClaimValue: 100", screen);

			screen = game.Run("tap ClaimButton", "screen");
			Assert.Equal(honey + 100, Profile.GetInventory().Honey);
			Assert.Equal(1, Profile.GetAchievements().GetAchievement("MeleeKills").LatestClaimedLevel);
			Assert.Contains("ProgressText: 10/500", screen);
			Assert.Contains("\"Honey\":" + (honey + 100), PlayerPrefs.GetString("BRIRAVEL::INVENTORY"));
			Assert.Contains("\"LatestClaimedLevel\":1", PlayerPrefs.GetString("BRIRAVEL::ACHIEVEMENTS"));
		}
	}
}
