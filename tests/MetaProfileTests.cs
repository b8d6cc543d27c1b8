using System.IO;
using BriraVel;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaProfileTests
{
	public MetaProfileTests()
	{
		TestReset.Run();
	}

	// What a player has is saved to PlayerPrefs and is the same after a restart, spent-out
	// crystals included; a reset gives the starting profile and saves it.
	[Fact]
	public void ProfileIsKeptAcrossRestartsAndReset()
	{
		string save = Path.Combine(Path.GetTempPath(), "MetaProfile-" + System.Guid.NewGuid().ToString("N"));
		string before;
		using (var game = new MetaGame(save))
		{
			game.Run("tap ShopButton", "wait 3", "tap honey_s");
			Assert.Equal(0, Profile.GetInventory().Crystal);
			Profile.GetWeaponProgress().Automatic.DamageLevel = 2;
			Profile.GetInventory().EquippedItems[0] = UsableItemType.WRECKING_BALL;
			Profile.GetInstance().SaveProfile();
			before = Sections();
		}
		using (var game = new MetaGame(save))
		{
			Assert.Equal(0, Profile.GetInventory().Crystal);
			Assert.Equal(before, Sections());

			Profile.ResetProfile();
			Assert.Equal(DataManager.GetSettings().DefaultCrystalAmount, Profile.GetInventory().Crystal);
			Assert.Equal(0, Profile.GetWeaponProgress().Automatic.DamageLevel);
			Assert.Contains("\"Crystal\":" + DataManager.GetSettings().DefaultCrystalAmount, PlayerPrefs.GetString("BRIRAVEL::INVENTORY"));
		}
		Directory.Delete(save, true);
	}

	// Leaving the app sets the return reminders; coming back clears them.
	[Fact]
	public void LeavingSetsRemindersAndReturningClearsThem()
	{
		using (var game = new MetaGame())
		{
			game.Run("focus off");
			Assert.True(PlayerPrefs.GetInt("AndroidNotificationSent", 0) > 0);
			game.Run("focus on", "wait 1");
			Assert.False(PlayerPrefs.HasKey("AndroidNotificationSent"));
		}
	}

	static string Sections()
	{
		return JsonConvert.SerializeObject(new object[] { Profile.GetInventory(), Profile.GetWeaponProgress(), Profile.GetAchievements(), Profile.GetOptions(), Profile.GetCommonData().WeeklyStats });
	}
}
