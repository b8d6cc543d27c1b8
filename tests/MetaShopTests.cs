using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaShopTests
{
	public MetaShopTests()
	{
		TestReset.Run();
	}

	static bool At(Transform panel)
	{
		Vector3 camera = Camera.main.transform.position;
		return Mathf.Abs(camera.x - panel.position.x) < 0.01f;
	}

	// The shop scene from the lobby: its three tabs pan the camera to their panels, and the back
	// button returns to the lobby.
	[Fact]
	public void ShopTabsPanAndBackLeadsToTheLobby()
	{
		using (var game = new MetaGame())
		{
			game.Run("tap ShopButton");
			game.Reach("Shop");
			var shop = ShopSceneController.Instance;
			game.Run("wait 1");
			Assert.True(At(shop.CurrencyUI));

			game.Run("tap BoosterShopButton", "wait 1");
			Assert.True(At(shop.BoosterUI));
			Assert.False(shop.BoosterButton.activeSelf);

			game.Run("tap WeaponUpgradeShopButton", "wait 1");
			Assert.True(At(shop.WeaponUpgradeUI));

			game.Run("tap TreasureShopButton", "wait 1");
			Assert.True(At(shop.CurrencyUI));

			game.Run("tap BackButton");
			game.Reach("Meta");
		}
	}

	// The battle setup screen's shop button opens the shop popup: honey on its first tab,
	// boosters on the other, each bought with crystals.
	[Fact]
	public void ShopPopupSellsHoneyAndBoosters()
	{
		using (var game = new MetaGame())
		{
			WeeklyChallengeHelper.MarkShownBattleTutorial();
			WeeklyChallengeHelper.MarkShownWeaponDockTutorial();
			game.Run("tap PlayButton");
			Assert.True(game.Until(() => GameController.Instance != null && GameController.Instance.IsInitialized));
			Inventory inventory = Profile.GetInventory();
			int honey = inventory.Honey, crystals = inventory.Crystal, wheels = inventory.GetItemCount(UsableItemType.SCYTHE_WHEEL);

			game.Run("wait 1", "tap CurrencyShopButton", "wait 1", "tap honey_xs");
			Assert.Equal("shop", game.OpenPopup);
			Assert.Equal(honey + 500, inventory.Honey);
			game.Run("tap BoosterShopTabButton", "wait 1", "tap scythe_wheel_xs");
			Assert.Equal(wheels + 1, inventory.GetItemCount(UsableItemType.SCYTHE_WHEEL));
			Assert.Equal(crystals - 7, inventory.Crystal);
		}
	}

	// Honey, boosters and continues cost crystals; when they run short the poverty popup shows
	// the shortfall and leads to the crystal shop.
	[Fact]
	public void CrystalPurchasesAndThePovertyPopup()
	{
		using (var game = new MetaGame())
		{
			game.Run("tap ShopButton");
			game.Reach("Shop");
			Inventory inventory = Profile.GetInventory();
			int honey = inventory.Honey, crystals = inventory.Crystal, wheels = inventory.GetItemCount(UsableItemType.SCYTHE_WHEEL);

			game.Run("tap honey_xs");
			Assert.Equal(honey + 500, inventory.Honey);
			Assert.Equal(crystals - 5, inventory.Crystal);

			game.Run("tap BoosterShopButton", "wait 1", "tap scythe_wheel_xs");
			Assert.Equal(wheels + 1, inventory.GetItemCount(UsableItemType.SCYTHE_WHEEL));
			Assert.Equal(crystals - 7, inventory.Crystal);
			Assert.Contains("\"Crystal\":" + (crystals - 7), PlayerPrefs.GetString("BRIRAVEL::INVENTORY"));

			string screen = game.Run("tap scythe_wheel_s", "wait 1", "screen");
			Assert.Equal("below_poverty_rate", game.OpenPopup);
			// "You need 2 more crystals." with the game's texts.
			Assert.Contains("PovertyRateText: " + Localizator.GetValueByKey("crystal_required_poverty_rate", Localizator.FormattingStyle.NONE, 9 - (crystals - 7)), screen);
			Assert.Equal(crystals - 7, inventory.Crystal);

			// A continue (bought from the battle's rescue popup) is paid the same way.
			InGameShopItems bought = InGameShopItems.crystals_video;
			System.Action<InGameShopItems> success = item => bought = item;
			InGameShopManager.OnPurchaseSuccess += success;
			inventory.AddCurrency(5, true);
			InGameShopManager.Instance.Buy(InGameShopItems.continue_first);
			InGameShopManager.OnPurchaseSuccess -= success;
			Assert.Equal(InGameShopItems.continue_first, bought);
			Assert.Equal(crystals - 7, inventory.Crystal);

			game.Run("tap OpenShopButton", "wait 1");
			Assert.Equal("none", game.OpenPopup);
			Assert.Equal(ShopSceneController.TargetShopType.Treasure, ShopSceneController.TargetShop);
		}
	}
}
