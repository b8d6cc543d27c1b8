using BriraVel;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class MetaWeaponTests
{
	public MetaWeaponTests()
	{
		TestReset.Run();
	}

	// The shop's weapon tab: the carousel shows one weapon at a time; its properties are raised
	// with honey, and the next level is offered only once they are all at their top; a locked
	// weapon shows no property prices, is unlocked with honey and the unlock popup names it.
	[Fact]
	public void WeaponsAreUpgradedAndUnlockedWithHoney()
	{
		using (var game = new MetaGame())
		{
			game.Run("tap ShopButton");
			game.Reach("Shop");
			game.Run("tap WeaponUpgradeShopButton", "wait 1");
			Inventory inventory = Profile.GetInventory();
			inventory.AddCurrency(100000);
			WeaponProgress weapons = Profile.GetWeaponProgress();

			// The first entry, the melee weapon, has its own panel.
			var gui = WeaponUpgradeGUI.Instance;
			Assert.True(gui.MeleeUpgradeUIRoot.activeSelf);

			// Swipe one entry on: the automatic weapon with its three property rows.
			Vector3 root = gui.Carousel.transform.position;
			game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1} {2} {1} 0.5", root.x + 3, root.y, root.x));
			Assert.True(gui.WeaponUpgradeUIRoot.activeSelf);
			int honey = inventory.Honey;
			int price = weapons.Automatic.GetDamageUpgradePrice();
			game.Run("tap Property1/PriceButton");
			Assert.Equal(1, weapons.Automatic.DamageLevel);
			Assert.Equal(honey - price, inventory.Honey);
			Assert.Contains("\"DamageLevel\":1", PlayerPrefs.GetString("BRIRAVEL::WEAPONPROGRESS"));
			Assert.DoesNotContain("InstantUpgrade", game.Run("screen"));

			// Two more on: the explosive weapon, locked at first.
			game.Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "touch {0} {1} {2} {1} 0.5", root.x + 6, root.y, root.x));
			Assert.False(weapons.Explosive.Unlocked);
			Assert.DoesNotContain(new[] { gui.Property1, gui.Property2, gui.Property3 }, p => p.Price.gameObject.activeInHierarchy);
			honey = inventory.Honey;
			price = weapons.Explosive.GetUpgradePrice();
			string screen = game.Run("tap InstantUpgrade", "wait 1", "screen");
			Assert.True(weapons.Explosive.Unlocked);
			Assert.Equal(honey - price, inventory.Honey);
			Assert.Equal("weapon_unlocked", game.OpenPopup);
			Assert.Contains("WeaponName: " + weapons.Explosive.GetWeaponName(Localizator.FormattingStyle.UPPERCASE), screen);
		}
	}
}
