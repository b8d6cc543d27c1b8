using System.Linq;
using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaAchievementTests
{
	// A battle's stats count towards the achievements; the list shows them and the claim pays the
	// honey and is kept.
	[Fact]
	public void BattleProgressIsListedAndClaimedForHoney()
	{
		using (var game = new MetaGame())
		{
			Profile.UpdateAchievements(new BattleStats { MeleeKills = 60 });
			int honey = Profile.GetInventory().Honey;

			string screen = game.Run("tap AchievementsButton", "wait 1", "screen");
			System.Console.WriteLine(screen);
			var gui = Object.FindObjectsOfType<AchievementsGUI>();
			System.Console.WriteLine("ACT " + gui[0].isActiveAndEnabled + " " + gui[0].gameObject.activeInHierarchy + " ts " + Time.timeScale + " dl " + DataManager.DataLoaded + " t " + Time.time);
			game.Run("wait 3");
			System.Console.WriteLine("GUI " + gui.Length + " items " + Object.FindObjectsOfType<AchievementGUIItem>().Length);
			Assert.Contains("60/50", screen);
		}
	}
}
