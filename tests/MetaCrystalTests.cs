using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaCrystalTests
{
	public MetaCrystalTests()
	{
		TestReset.Run();
	}

	// Crystal packs go to the store, which takes no payment here: the game shows its purchase
	// error and gives nothing. The video pack gives its crystal per watched video until the charges
	// are used up; then the clock shows when the next one is ready.
	[Fact]
	public void StorePacksAreRefusedAndVideosAreLimited()
	{
		using (var game = new MetaGame())
		{
			game.Run("tap ShopButton");
			game.Reach("Shop");
			Inventory inventory = Profile.GetInventory();
			int crystals = inventory.Crystal;

			game.Run("tap crystals_s");
			Assert.True(game.Until(() => game.OpenPopup == "error_validating_purchase", 10));
			Assert.Equal(crystals, inventory.Crystal);
			game.Run("tap CloseButton", "wait 1");

			int limit = DataManager.GetSettings().CrystalAdLimit;
			int video = InGameShopManager.GetAmountForShopItem(InGameShopItems.crystals_video);
			for (int i = 0; i < limit; i++)
			{
				game.Run("wait 1", "tap crystals_video");
				Assert.True(game.Until(() => inventory.Crystal == crystals + video * (i + 1), 10));
			}
			string screen = game.Run("wait 1", "screen");
			Assert.False(Advertisement.IsAdAvailable(true));
			Assert.Matches(@"Price: (9|10):\d\d", screen);
			game.Run("tap crystals_video", "wait 1");
			Assert.Equal(crystals + video * limit, inventory.Crystal);
		}
	}
}
