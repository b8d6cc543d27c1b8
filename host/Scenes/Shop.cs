// The Shop scene: ShopSceneController with its three panels side by side (treasure, boosters,
// weapon upgrades) that the camera pans between, the items on sale and the way back to the lobby.
using System;
using UnityEngine;

public static class Shop
{
	static readonly InGameShopItems[] _currency =
	{
		InGameShopItems.crystals_xs, InGameShopItems.crystals_s, InGameShopItems.crystals_m, InGameShopItems.crystals_l,
		InGameShopItems.honey_xs, InGameShopItems.honey_s, InGameShopItems.honey_m, InGameShopItems.honey_l,
	};

	static readonly UsableItemType[] _boosters = { UsableItemType.EXPLOSIVE_BARREL, UsableItemType.SCYTHE_WHEEL, UsableItemType.WRECKING_BALL };

	public static void Make()
	{
		Common.MainCamera(Vector3.zero);
		Common.Managers();

		GameObject shop = Build.Root("ShopScene");
		GameObject currency = Build.Child(shop, "CurrencyUI", new Vector3(0, 0, 0));
		GameObject boosters = Build.Child(shop, "BoosterUI", new Vector3(20, 0, 0));
		GameObject weapons = Build.Child(shop, "WeaponUpgradeUI", new Vector3(40, 0, 0));

		for (int i = 0; i < _currency.Length; i++)
		{
			InGameShopItems type = _currency[i];
			var item = Build.Child<CurrencyShopItem>(currency, type.ToString(), c => c.Type = type);
			item.transform.localPosition = new Vector3(-6 + 3 * (i % 4), i < 4 ? 2 : -2, 0);
			var buy = Build.Clickable(item.gameObject, item.gameObject, "OnClick_Buy");
			item.BuyButtonCollider = buy.GetComponent<BoxCollider>();
		}

		for (int i = 0; i < _boosters.Length; i++)
		{
			UsableItemType type = _boosters[i];
			GameObject row = Build.Child(boosters, type.ToString(), new Vector3(-5 + 5 * i, 0, 0));
			Build.Add<BoosterShopItem>(row, b => b.BoosterType = type);
			Build.Child<BriraVel.FreeBoosterItem>(row, "FreeBooster", f => f.BoosterType = type);
			Build.Clickable(row.transform.Find("FreeBooster").gameObject, row.transform.Find("FreeBooster").gameObject, "OnClick_ClaimFreeBooster");
			foreach (string size in new[] { "xs", "s", "m", "l" })
			{
				var pack = (InGameShopItems)Enum.Parse(typeof(InGameShopItems), type.ToString().ToLower() + "_" + size);
				var item = Build.Child<BriraVel.InGameShopItemUI>(row, pack.ToString(), c => c.Type = pack);
				Build.Clickable(item.gameObject, item.gameObject, "OnClick_Buy");
			}
		}

		GameObject upgrade = Build.Child(weapons, "WeaponUpgradeGUI");
		var gui = Build.Add<WeaponUpgradeGUI>(upgrade);
		Build.Clickable(gui.InstantUpgrade.gameObject, gui.InstantUpgrade.gameObject, "OnClick_Purchase");
		foreach (var property in new[] { gui.Property1, gui.Property2, gui.Property3 })
			Build.Clickable(property.PriceButton, property.gameObject, "OnClick_UpgradeProperty");

		var controller = Build.Add<ShopSceneController>(shop, s =>
		{
			s.CurrencyUI = currency.transform;
			s.BoosterUI = boosters.transform;
			s.WeaponUpgradeUI = weapons.transform;
			s.CurrencyButton = Build.Child(shop, "TreasureShopButton");
			s.BoosterButton = Build.Child(shop, "BoosterShopButton");
			s.WeaponButton = Build.Child(shop, "WeaponUpgradeShopButton");
			foreach (GameObject b in new[] { s.CurrencyButton, s.BoosterButton, s.WeaponButton })
			{
				var item = Build.Clickable(b, shop, "OnClick_SwapShop");
				Build.Add<tk2dSlicedSprite>(b);
			}
		});
		Build.Child<SceneLoadButton>(shop, "BackButton", b => b.TargetScene = SceneDefinitions.Meta);

		Common.PopUps(new Vector3(0, 0, -5),
			Popups.Poverty(),
			Popups.Plain("error_validating_purchase"),
			new Common.Popup("weapon_unlocked", go => gui.InstantUpgrade.UnlockPopup = Build.Add<WeaponUnlockedPopup>(go)));
	}
}
