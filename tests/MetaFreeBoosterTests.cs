using BriraVel;
using Xunit;

[Collection("Engine")]
public class MetaFreeBoosterTests
{
	public MetaFreeBoosterTests()
	{
		TestReset.Run();
	}

	// Using up a booster starts its recharge clock; the shop shows the time left and, when it
	// runs out, gives the free boosters, saves them and hides the clock. Used up again, they
	// recharge anew.
	[Fact]
	public void UsedUpBoosterRechargesInTheShop()
	{
		using (var game = new MetaGame())
		{
			Inventory inventory = Profile.GetInventory();
			inventory.Items[UsableItemType.WRECKING_BALL] = 1;
			inventory.UseItem(UsableItemType.WRECKING_BALL);
			Assert.Equal(0, inventory.GetItemCount(UsableItemType.WRECKING_BALL));

			game.Run("tap ShopButton");
			game.Reach("Shop");
			string screen = game.Run("tap BoosterShopButton", "wait 2", "screen");
			Assert.Contains("TimerTextContainer: 9:5", screen);

			float step = UnityEngine.EngineHost.FrameStep;
			UnityEngine.EngineHost.FrameStep = 1f;
			game.Run("wait 600");
			UnityEngine.EngineHost.FrameStep = step;
			int recharge = DataManager.GetItemData(UsableItemType.WRECKING_BALL).RechargeAmount;
			Assert.Equal(recharge, inventory.GetItemCount(UsableItemType.WRECKING_BALL));
			Assert.DoesNotContain("TimerTextContainer", game.Run("screen"));
			Assert.Contains("\"WRECKING_BALL\":" + recharge, UnityEngine.PlayerPrefs.GetString("BRIRAVEL::INVENTORY"));

			for (int i = 0; i < recharge; i++)
				inventory.UseItem(UsableItemType.WRECKING_BALL);
			Assert.Contains("TimerTextContainer: 9:5", game.Run("wait 2", "screen"));
			Assert.Equal(0, inventory.GetItemCount(UsableItemType.WRECKING_BALL));
		}
	}

	// A refill that would land in the small hours waits until 8:00 of that day.
	[Fact]
	public void NightRefillWaitsForTheMorning()
	{
		using (var game = new MetaGame())
		{
			FreeBoosterManager boosters = FreeBoosterManager.GetInstance();
			System.DateTime now = System.DateTime.Now;
			System.DateTime night = now.Date.AddDays(1).AddHours(3);
			Profile.GetInventory().Items[UsableItemType.WRECKING_BALL] = 0;
			boosters._unixTimesWhenBoostersAvailable[(int)UsableItemType.WRECKING_BALL] = boosters.CurrentUnixTime + (int)(night - now).TotalSeconds;
			int morning = (int)(night.Date.AddHours(8) - now).TotalSeconds;
			Assert.InRange(boosters.GetSecondsToWaitForAllBoosters(true), morning - 2, morning + 2);
		}
	}
}
