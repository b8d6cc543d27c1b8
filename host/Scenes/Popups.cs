// The popups the scenes hold, each a child of the popup panel's ContentRoot named by its id.
using System;
using System.Linq;
using UnityEngine;
using Popup = Common.Popup;

public static class Popups
{
	public static Popup ProfileSelector()
	{
		return new Popup("profile_selector", go =>
		{
			Build.Add<BriraVel.ProfileSelectorGUI>(go);
			Build.Button(go, "SelectLocalButton", go, "SelectLocal");
			Build.Button(go, "SelectOnlineButton", go, "SelectOnline");
		});
	}

	public static Popup Quit()
	{
		return new Popup("quit", go =>
		{
			Build.Add<QuitPopup>(go);
			Build.Button(go, "QuitGameButton", go, "OnClick_QuitGame");
		});
	}

	/// <summary>The shop popup: currency and booster carousels, each holding its items on sale, with their tabs.</summary>
	public static Popup Shop()
	{
		return new Popup("shop", go =>
		{
			var shop = Build.Add<GUIShopController>(go);
			Carousel<CurrencyShopItem>(shop.CurrencyShopCarousel, global::Shop.Currency);
			Carousel<BriraVel.InGameShopItemUI>(shop.BoosterShopCarousel, global::Shop.Boosters.SelectMany(global::Shop.Packs).ToArray());
			Build.Button(go, "CurrencyShopTabButton", go, "OnClick_OpenCurrencyShop");
			Build.Button(go, "BoosterShopTabButton", go, "OnClick_OpenBoosterShop");
		});
	}

	static void Carousel<T>(GUICarousel carousel, InGameShopItems[] types) where T : BriraVel.InGameShopItemUI
	{
		var items = Array.ConvertAll(types, type =>
			Build.Add<GUICarouselItem>(global::Shop.Item<T>(carousel.CarouselItemRoot.gameObject, type).gameObject));
		carousel.InitCarousel(items);
	}

	public static Popup Poverty()
	{
		return new Popup("below_poverty_rate", go =>
		{
			Build.Add<PovertyPopUp>(go);
			Build.Button(go, "OpenShopButton", go, "OnClick_OpenShop");
		});
	}

	/// <summary>A popup with no script of its own (a message, or a handler the code lacks).</summary>
	public static Popup Plain(string id)
	{
		return new Popup(id);
	}
}
