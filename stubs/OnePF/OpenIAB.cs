// Stand-in for OpenIAB (OnePF): billing is supported and the asked SKUs are known, but a purchase fails unless a test asks for it to succeed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace OnePF
{
	public enum OptionsVerifyMode { VERIFY_SKIP }
	public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }

	public static class OpenIAB_Android
	{
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options
	{
		public int checkInventoryTimeoutMs;
		public int discoveryTimeoutMs;
		public bool checkInventory;
		public OptionsVerifyMode verifyMode;
		public string[] prefferedStoreNames;
		public string[] availableStoreNames;
		public Dictionary<string, string> storeKeys;
		public SearchStrategy storeSearchStrategy;
	}

	/// <summary>The stand-in store has no price list: price "0", title = SKU.</summary>
	public class SkuDetails
	{
		public string Sku { get; internal set; }
		public string Title { get; internal set; }
		public string Description { get; internal set; }
		public string Price { get; internal set; }
		public string CurrencyCode { get; internal set; }

		public override string ToString()
		{
			return Sku;
		}
	}

	public class Purchase
	{
		public string Sku { get; internal set; }
		public string AppstoreName { get; internal set; }
		public string OriginalJson { get; internal set; }
		public string Signature { get; internal set; }

		public override string ToString()
		{
			return OriginalJson;
		}
	}

	public class Inventory
	{
		internal readonly List<SkuDetails> Skus = new List<SkuDetails>();
		internal readonly List<Purchase> Purchases = new List<Purchase>();

		public List<SkuDetails> GetAllAvailableSkus()
		{
			return new List<SkuDetails>(Skus);
		}

		public List<Purchase> GetAllPurchases()
		{
			return new List<Purchase>(Purchases);
		}
	}

	public static class OpenIABEventManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<Inventory> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;
		public static event Action<Purchase> purchaseSucceededEvent;
		public static event Action<int, string> purchaseFailedEvent;
		public static event Action<Purchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		internal static void RaiseBillingSupported() { if (billingSupportedEvent != null) billingSupportedEvent(); }
		internal static void RaiseQueryInventorySucceeded(Inventory inventory) { if (queryInventorySucceededEvent != null) queryInventorySucceededEvent(inventory); }
		internal static void RaisePurchaseSucceeded(Purchase purchase) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(purchase); }
		internal static void RaisePurchaseFailed(int code, string message) { if (purchaseFailedEvent != null) purchaseFailedEvent(code, message); }
		internal static void RaiseConsumeSucceeded(Purchase purchase) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(purchase); }
		internal static void RaiseConsumeFailed(string error) { if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent(error); }
	}

	public static class OpenIAB
	{
		/// <summary>Test-only: the next purchase is paid. Nothing in the game or host sets it.</summary>
		public static bool NextPurchaseSucceeds;

		private static readonly Inventory _inventory = new Inventory();
		private static string _store;

		/// <summary>With VERIFY_SKIP no key is checked, so billing is supported on the first store offered.</summary>
		public static void init(Options options)
		{
			_store = options.availableStoreNames != null && options.availableStoreNames.Length > 0 ? options.availableStoreNames[0] : OpenIAB_Android.STORE_GOOGLE;
			// Billing is reported as supported at once, inside init, whatever the options say.
			// OpenIAB reports this later, after its native setup, and can raise
			// billingNotSupportedEvent instead.
			OpenIABEventManager.RaiseBillingSupported();
		}

		public static void queryInventory(string[] skus)
		{
			foreach (string sku in skus)
				if (!_inventory.Skus.Any(d => d.Sku == sku))
					_inventory.Skus.Add(new SkuDetails { Sku = sku, Title = sku, Description = string.Empty, Price = "0", CurrencyCode = "USD" });
			OpenIABEventManager.RaiseQueryInventorySucceeded(_inventory);
		}

		public static void purchaseProduct(string sku, string developerPayload)
		{
			bool paid = NextPurchaseSucceeds;
			NextPurchaseSucceeds = false;
			if (!paid)
			{
				OpenIABEventManager.RaisePurchaseFailed(-1005, "Payment not completed for " + sku);
				return;
			}
			string json = JsonSerializer.Serialize(new Dictionary<string, string> {
				{ "orderId", Guid.NewGuid().ToString("N") }, { "productId", sku }, { "developerPayload", developerPayload } });
			// The signature is the fixed text "unsigned", where OpenIAB passes the store's
			// signature of the purchase JSON.
			Purchase purchase = new Purchase { Sku = sku, AppstoreName = _store, OriginalJson = json, Signature = "unsigned" };
			_inventory.Purchases.Add(purchase);
			OpenIABEventManager.RaisePurchaseSucceeded(purchase);
		}

		public static void consumeProduct(Purchase purchase)
		{
			if (_inventory.Purchases.Remove(purchase))
				OpenIABEventManager.RaiseConsumeSucceeded(purchase);
			else
				OpenIABEventManager.RaiseConsumeFailed("Item not owned: " + purchase.Sku);
		}
	}
}
