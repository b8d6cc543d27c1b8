// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that knows the products it is given and takes no payment unless a test asks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }
	public enum PurchaseProcessingResult { Complete }
	public enum PurchaseFailureReason { PaymentDeclined }
	public enum InitializationFailureReason { }

	public interface IPurchasingModule { }
	public interface IExtensionProvider { }
	public interface IAppleConfiguration { }

	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.type = type;
		}

		public override bool Equals(object obj)
		{
			return obj is ProductDefinition other && other.id == id;
		}

		public override int GetHashCode()
		{
			return id.GetHashCode();
		}
	}

	/// <summary>The stand-in store has no price list: price 0, title = id.</summary>
	public class ProductMetadata
	{
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here, while Unity gives false for a product the store did not return.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata { localizedPrice = 0m, isoCurrencyCode = "USD", localizedTitle = definition.id, localizedDescription = string.Empty };
		}

		public override string ToString()
		{
			return definition.id;
		}
	}

	public class ProductCollection
	{
		private readonly List<Product> _products = new List<Product>();

		public Product[] all { get { return _products.ToArray(); } }

		public Product WithID(string id)
		{
			return _products.FirstOrDefault(p => p.definition.id == id);
		}

		internal void Add(ProductDefinition definition)
		{
			if (WithID(definition.id) == null)
				_products.Add(new Product(definition));
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
		private readonly StoreConfiguration _configuration = new StoreConfiguration();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>()
		{
			return (T)(object)_configuration;
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new ProductDefinition(id, type));
			return this;
		}

		private class StoreConfiguration : IGooglePlayConfiguration, IAppleConfiguration
		{
			public void SetPublicKey(string key) { }
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Test-only: the next purchase is paid. Nothing in the game or host sets it.</summary>
		public static bool NextPurchaseSucceeds;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController(listener);
			foreach (ProductDefinition definition in builder.Products)
				controller.products.Add(definition);
			// Initialization always succeeds at once, inside this call. Unity reports it later and
			// can call the listener's failure callback instead.
			listener.OnInitialized(controller, controller);
		}

		private class StoreController : IStoreController, IExtensionProvider
		{
			private readonly IStoreListener _listener;

			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener)
			{
				_listener = listener;
				products = new ProductCollection();
			}

			public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
			{
				foreach (ProductDefinition definition in additionalProducts)
					products.Add(definition);
				// Every product is added and success is reported at once. Unity asks the store and
				// can call failCallback instead.
				successCallback();
			}

			public void InitiatePurchase(Product product)
			{
				bool paid = NextPurchaseSucceeds;
				NextPurchaseSucceeds = false;
				if (!paid)
				{
					_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				string transaction = Guid.NewGuid().ToString("N");
				string order = JsonSerializer.Serialize(new Dictionary<string, string> { { "orderId", transaction }, { "productId", product.definition.id } });
				string payload = JsonSerializer.Serialize(new Dictionary<string, string> { { "json", order }, { "signature", "unsigned" } });
				product.receipt = JsonSerializer.Serialize(new Dictionary<string, string> { { "Store", "StandIn" }, { "TransactionID", transaction }, { "Payload", payload } });
				// The value ProcessPurchase returns is ignored, while Unity keeps a purchase
				// pending until Complete is returned.
				_listener.ProcessPurchase(new PurchaseEventArgs(product));
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Purchasing.Extension
{
	internal static class NamespaceMarker { }
}
