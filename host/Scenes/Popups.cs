// The popups the scenes hold, each a child of the popup panel's ContentRoot named by its id.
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

	/// <summary>The shop popup: currency and booster carousels with their tabs.</summary>
	public static Popup Shop()
	{
		return new Popup("shop", go =>
		{
			Build.Add<GUIShopController>(go);
			Build.Button(go, "CurrencyShopTabButton", go, "OnClick_OpenCurrencyShop");
			Build.Button(go, "BoosterShopTabButton", go, "OnClick_OpenBoosterShop");
		});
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
