using System;
using System.Globalization;
using UnityEngine;
using BriraVel;

/// <summary>
/// Sells every InGameShopItems entry. Crystals are bought from the store through IQ's product
/// manager or earned with a video; honey, boosters and continues cost crystals. Amounts and prices
/// come from the InGameShopItems data, store prices from the store's bundles. Every purchase ends
/// in OnPurchaseSuccess or in OnPurchaseFailed with the missing amount (0 when it is not about
/// the balance).
/// </summary>
public class InGameShopManager : MonoBehaviour
{
	private static InGameShopManager _instance;
	/// <summary>
	/// Found or created on first use and kept across scenes, as the profile is.
	/// </summary>
	public static InGameShopManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<InGameShopManager>();
				if (_instance == null)
					_instance = new GameObject("_InGameShopManager").AddComponent<InGameShopManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	public static event Action<InGameShopItems> OnPurchaseSuccess;
	public static event Action<InGameShopItems, int> OnPurchaseFailed;

	private const string PurchaseSource = "shop";

	// The store purchase waiting for the product manager's answer.
	private IQ.ProductManager _storeManager;
	private InGameShopItems _storeItem;

	void OnDestroy()
	{
		StopWaitingForStore();
		if (_instance == this)
			_instance = null;
	}

	public void Buy(InGameShopItems type)
	{
		NDF.Debug.Log("Buying " + type, NDF.Debug.cat.PURCHASE);

		switch (type)
		{
			case InGameShopItems.crystals_xxxxs:
			case InGameShopItems.crystals_xxxs:
			case InGameShopItems.crystals_xxs:
			case InGameShopItems.crystals_xs:
			case InGameShopItems.crystals_s:
			case InGameShopItems.crystals_m:
			case InGameShopItems.crystals_l:
			case InGameShopItems.crystals_xl:
				BuyFromStore(type);
				break;

			case InGameShopItems.crystals_video:
				// The crystal ad limit: a charge must be left.
				if (!Advertisement.IsAdAvailable(true))
				{
					Failed(type, 0);
					break;
				}
				Advertisement.ShowVideo((watched) =>
				{
					if (!watched)
					{
						Failed(type, 0);
						return;
					}
					AnalyticsWrapper.AdWatched("crystals");
					GiveCrystals(type, "watched_ad");
				}, true);
				break;

			case InGameShopItems.continue_video:
				Advertisement.ShowVideo((watched) =>
				{
					if (!watched)
					{
						Failed(type, 0);
						return;
					}
					AnalyticsWrapper.AdWatched("continue");
					Succeeded(type);
				});
				break;

			default:
				BuyWithCrystals(type);
				break;
		}
	}

	/// <summary>
	/// Store items show the store's price once the store has sent it; everything else is priced in
	/// crystals. The number is the price itself, the text what the button shows.
	/// </summary>
	public static Tuple<float, string> GetLocalizedPrice(InGameShopItems type)
	{
		if (IsStoreItem(type))
		{
			IQ.Bundle bundle = GetBundle(type);
			float price;
			if (bundle != null && float.TryParse(bundle.price, NumberStyles.Float, CultureInfo.InvariantCulture, out price))
				return new Tuple<float, string>(price, bundle.FormattedPrice);
		}

		if (type == InGameShopItems.crystals_video || type == InGameShopItems.continue_video)
			return new Tuple<float, string>(0f, string.Empty);

		int crystals = GetData(type).Price;
		return new Tuple<float, string>(crystals, crystals.ToString());
	}

	public static string GetSpriteNameByType(InGameShopItems type)
	{
		return type.ToString();
	}

	public static int GetAmountForShopItem(InGameShopItems type)
	{
		return GetData(type).Amount;
	}

	//
	// Store
	//

	private void BuyFromStore(InGameShopItems type)
	{
		IQ.Bundle bundle = GetBundle(type);
		IQ.ProductManager manager = IQLogic.GetInstance().IQF.productManager as IQ.ProductManager;
		if (bundle == null || manager == null)
		{
			NDF.Debug.LogWarning("The store has no product " + type, NDF.Debug.cat.PURCHASE);
			Failed(type, 0);
			return;
		}

		StopWaitingForStore();
		_storeManager = manager;
		_storeItem = type;
		_storeManager.PurchaseSuccessEvent += HandleStorePurchaseSuccess;
		_storeManager.PurchaseFailedEvent += HandleStorePurchaseFailed;

		manager.PurchaseProduct(bundle, PurchaseSource);
	}

	private void HandleStorePurchaseSuccess(IQ.Bundle bundle, string source)
	{
		InGameShopItems type = _storeItem;
		StopWaitingForStore();
		GiveCrystals(type, "store");
	}

	private void HandleStorePurchaseFailed(string error, string source)
	{
		InGameShopItems type = _storeItem;
		NDF.Debug.LogWarning("Store purchase of " + type + " failed: " + error, NDF.Debug.cat.PURCHASE);
		StopWaitingForStore();
		Failed(type, 0);
	}

	private void StopWaitingForStore()
	{
		if (_storeManager == null)
			return;
		_storeManager.PurchaseSuccessEvent -= HandleStorePurchaseSuccess;
		_storeManager.PurchaseFailedEvent -= HandleStorePurchaseFailed;
		_storeManager = null;
	}

	private void GiveCrystals(InGameShopItems type, string source)
	{
		int amount = GetAmountForShopItem(type);
		Profile.GetInventory().AddCurrency(amount, true);
		AnalyticsWrapper.CrystalGain(amount, source);
		Profile.GetInstance().SaveProfile(true, false, true, false);
		Succeeded(type);
	}

	//
	// Crystals
	//

	private void BuyWithCrystals(InGameShopItems type)
	{
		int price = GetData(type).Price;
		int poverty;
		if (!Profile.GetInventory().UseCurrency(price, out poverty, true))
		{
			Failed(type, poverty);
			return;
		}
		AnalyticsWrapper.CrystalUsed(price, type.ToString());

		int amount = GetAmountForShopItem(type);
		switch (type)
		{
			case InGameShopItems.honey_xs:
			case InGameShopItems.honey_s:
			case InGameShopItems.honey_m:
			case InGameShopItems.honey_l:
			case InGameShopItems.honey_xl:
			case InGameShopItems.honey_xxl:
				Profile.GetInventory().AddCurrency(amount);
				AnalyticsWrapper.HoneyGain(amount, PurchaseSource);
				break;

			case InGameShopItems.continue_first:
			case InGameShopItems.continue_second:
			case InGameShopItems.continue_third:
				// The battle gives the bees back (RescueGUIController).
				break;

			default:
				// Booster packs are named after the booster: scythe_wheel_m is SCYTHE_WHEEL.
				string name = type.ToString();
				UsableItemType item = (UsableItemType)Enum.Parse(typeof(UsableItemType), name.Substring(0, name.LastIndexOf('_')).ToUpperInvariant());
				Profile.GetInventory().AddItem(item, amount);
				AnalyticsWrapper.BoosterGain(item, amount, PurchaseSource);
				break;
		}

		Profile.GetInstance().SaveProfile(true, false, true, false);
		Succeeded(type);
	}

	//
	// Helpers
	//

	private static bool IsStoreItem(InGameShopItems type)
	{
		return type >= InGameShopItems.crystals_xxxxs && type <= InGameShopItems.crystals_xl;
	}

	private static IQ.Bundle GetBundle(InGameShopItems type)
	{
		return IQLogic.GetInstance().IQF.bundleModel.GetBundle(type.ToString());
	}

	private static InGameShopItemData GetData(InGameShopItems type)
	{
		return DataManager.GetInGameShopItemsData().GetData(type);
	}

	private static void Succeeded(InGameShopItems type)
	{
		if (OnPurchaseSuccess != null)
			OnPurchaseSuccess(type);
	}

	private static void Failed(InGameShopItems type, int poverty)
	{
		if (OnPurchaseFailed != null)
			OnPurchaseFailed(type, poverty);
	}
}
