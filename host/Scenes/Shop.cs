// The Shop scene: ShopSceneController with its three panels side by side (treasure, boosters,
// weapon upgrades) that the camera pans between, the items on sale (the crystals-for-video offer
// among them), one weapon carousel entry per weapon and the way back to the lobby.
using System;
using UnityEngine;

public static class Shop
{
	public static readonly InGameShopItems[] Currency =
	{
		InGameShopItems.crystals_xs, InGameShopItems.crystals_s, InGameShopItems.crystals_m, InGameShopItems.crystals_l,
		InGameShopItems.honey_xs, InGameShopItems.honey_s, InGameShopItems.honey_m, InGameShopItems.honey_l,
	};

	public static readonly UsableItemType[] Boosters = { UsableItemType.EXPLOSIVE_BARREL, UsableItemType.SCYTHE_WHEEL, UsableItemType.WRECKING_BALL };

	static readonly WeaponType[] _weapons = { WeaponType.MELEE, WeaponType.AUTOMATIC, WeaponType.PENETRATING, WeaponType.EXPLOSIVE };

	/// <summary>An item on sale, bought by a tap on it.</summary>
	public static T Item<T>(GameObject parent, InGameShopItems type) where T : BriraVel.InGameShopItemUI
	{
		var item = Build.Child<T>(parent, type.ToString(), c => c.Type = type);
		var buy = Build.Clickable(item.gameObject, item.gameObject, "OnClick_Buy");
		var currency = item as CurrencyShopItem;
		if (currency != null)
			currency.BuyButtonCollider = buy.GetComponent<BoxCollider>();
		return item;
	}

	/// <summary>The packs of a booster, smallest first.</summary>
	public static InGameShopItems[] Packs(UsableItemType type)
	{
		return Array.ConvertAll(new[] { "xs", "s", "m", "l" }, size => (InGameShopItems)Enum.Parse(typeof(InGameShopItems), type.ToString().ToLower() + "_" + size));
	}

	public static void Make()
	{
		Common.MainCamera(Vector3.zero);
		Common.Managers();

		GameObject shop = Build.Root("ShopScene");
		GameObject currency = Build.Child(shop, "CurrencyUI", new Vector3(0, 0, 0));
		GameObject boosters = Build.Child(shop, "BoosterUI", new Vector3(20, 0, 0));
		GameObject weapons = Build.Child(shop, "WeaponUpgradeUI", new Vector3(40, 0, 0));

		for (int i = 0; i < Currency.Length; i++)
			Item<CurrencyShopItem>(currency, Currency[i]).transform.localPosition = new Vector3(-6 + 3 * (i % 4), i < 4 ? 2 : -2, 0);
		Item<CurrencyShopItem>(currency, InGameShopItems.crystals_video).transform.localPosition = new Vector3(6, -5, 0);

		for (int i = 0; i < Boosters.Length; i++)
		{
			UsableItemType type = Boosters[i];
			GameObject row = Build.Child(boosters, type.ToString(), new Vector3(-5 + 5 * i, 0, 0));
			Build.Add<BoosterShopItem>(row, b => b.BoosterType = type);
			// The recharge clock: its text is shown and hidden with it.
			Build.Add<BriraVel.FreeBoosterItem>(row, f =>
			{
				f.BoosterType = type;
				f.Timer = Build.Child(row, "Timer");
				f.TimerTextContainer = Build.Child<tk2dTextMesh>(f.Timer, "TimerTextContainer");
			});
			Build.Button(row, "FreeBooster", row, "OnClick_ClaimFreeBooster");
			foreach (InGameShopItems pack in Packs(type))
				Item<BriraVel.InGameShopItemUI>(row, pack);
		}

		GameObject upgrade = Build.Child(weapons, "WeaponUpgradeGUI");
		var gui = Build.Add<WeaponUpgradeGUI>(upgrade);
		// The weapon upgrade is offered with the next level's panel; the melee panel and the property
		// rows are shown and hidden with their roots; a row's price is shown with its button.
		gui.InstantUpgrade.transform.SetParent(gui.NextWeaponInfo.transform, false);
		Build.Clickable(gui.InstantUpgrade.gameObject, gui.InstantUpgrade.gameObject, "OnClick_Purchase");
		gui.CurrentMeleeWeaponInfo.transform.SetParent(gui.MeleeUpgradeUIRoot.transform, false);
		foreach (var property in new[] { gui.Property1, gui.Property2, gui.Property3 })
		{
			property.transform.SetParent(gui.WeaponUpgradeUIRoot.transform, false);
			property.Price.transform.SetParent(property.PriceButton.transform, false);
			Build.Clickable(property.PriceButton, property.gameObject, "OnClick_UpgradeProperty");
			// The level bar has six slots.
			property.UpgradeObjects = new GUIUpgradeObject[6];
			for (int i = 0; i < 6; i++)
				property.UpgradeObjects[i] = Build.Child<GUIUpgradeObject>(property.gameObject, "Level" + (i + 1));
		}
		foreach (WeaponType type in _weapons)
			Build.Child<WeaponUpgradeCarouselItem>(gui.Carousel.CarouselItemRoot.gameObject, type.ToString(), w => w.Type = type);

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
