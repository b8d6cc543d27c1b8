/*
 * Sells bundles through Unity IAP, acting as the store's IStoreListener, and reconciles store
 * products with the bundle model. The constructor queues the purchasing setup and
 * UnityPurchasing.Initialize onto the main thread. OnInitialized stores the controller and merges
 * prices, which reports billing ready. Init makes every bundle model change fetch store products
 * for those bundles. PurchaseProduct either starts a store purchase or claims the bundle as free
 * when the store has nothing purchasable for it. Either way _pendingBundle is set and later
 * completed by the server's purchase event through HandlePurchaseEvent, or completed immediately
 * when offline.
 */
using System;
using System.Collections.Generic;
using IQ.JSON;
using UnityEngine;
using Newtonsoft.Json;

using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;

using NDF;
using Debug = NDF.Debug;
using VELRATO;


namespace IQ
{
    public class ProductManagerUnity : ProductManager, IStoreListener
	{
        /// <summary>
        /// The bundle being bought. It is read by ProcessPurchase's offline path and by
        /// HandlePurchaseEvent.
        /// </summary>
        private Bundle _pendingBundle;
        private ConfigurationBuilder _configurationBuilder;
        /// <summary>
        /// Null until OnInitialized. Until then PurchaseProduct and RequestProductData return
        /// without doing anything.
        /// </summary>
        private IStoreController _storeController;
        private IExtensionProvider _storeExtensions;
        private IGooglePlayConfiguration _googleConfig;
        private IAppleConfiguration _appleConfig;

        public ProductManagerUnity(IQFront aIQ) : base (aIQ)
        {
            NDF.Debug.Log("[ProductManagerUnity]: Initializing Unity IAP - TEMPORARILY CONTAINS SOME BRIRAVEL SPECIFIC STUFF");

            // Setup runs later on the main thread through Loom with a 0.2 argument. Store calls
            // made before OnInitialized therefore find no controller.
            Loom.QueueOnMainThread(() => {
                _configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
                _googleConfig = _configurationBuilder.Configure<IGooglePlayConfiguration>();
                _googleConfig.SetPublicKey(Config.GOOGLE_LICENCE_KEY);

                _appleConfig = _configurationBuilder.Configure<IAppleConfiguration>();

                // This fixed list of consumable IDs is what the store knows at startup.
                // RequestProductData adds the bundle model's IDs later.
                _configurationBuilder.AddProduct("com.cyvator.briravel.crystals_xxxxs", ProductType.Consumable);
                _configurationBuilder.AddProduct("com.cyvator.briravel.crystals_xxxs", ProductType.Consumable);
                _configurationBuilder.AddProduct("com.cyvator.briravel.crystals_xxs", ProductType.Consumable);
                _configurationBuilder.AddProduct("com.cyvator.briravel.crystals_s", ProductType.Consumable);
                _configurationBuilder.AddProduct("com.cyvator.briravel.crystals_xl", ProductType.Consumable);

                // Unity IAP answers through OnInitialized or OnInitializeFailed on this object.
                UnityPurchasing.Initialize(this, _configurationBuilder);

            }, 0.2f);
        }

        /// <summary>
        /// Both branches return Complete, which tells Unity IAP the transaction is finished. On the
        /// online path this happens before the server has answered the verification request.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            NDF.Debug.LogFormat("Unity >{0}< returned success on purchase: {1}", Application.platform, e.purchasedProduct);

            // When offline or unauthenticated, success is reported immediately and the pending
            // bundle is cleared.
            if (!IQ.server.IsOnline || !IQ.authenticationModel.Authenticated)
            {
                NDF.Debug.LogFormat("Not connected to IQ, so we accept the transaction without verification (transaction: {0})", e.purchasedProduct);
                HandlePurchaseSuccess(_pendingBundle);
                _pendingBundle = null;
                return PurchaseProcessingResult.Complete;
            }

            // The platform is upper-cased, for example "ANDROID" or "ITUNES". The receipt is
            // reshaped by CreatePurchaseRequest.
            VerifyPurchase(GetIQPlatform().ToUpper(), e.purchasedProduct.ToString(), 
                           CreatePurchaseRequest(e.purchasedProduct.receipt));
            return PurchaseProcessingResult.Complete;
        }
        public void OnPurchaseFailed(UnityEngine.Purchasing.Product i, PurchaseFailureReason p)
        {
            Debug.LogWarningFormat("Failed to purchase {0}. Reason {1}.", i, p);
            // The failure reason's enum name becomes the message, for example "UserCancelled".
            HandlePurchaseFailed(p.ToString());
        }
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _storeExtensions = extensions;
            // The products registered at startup are merged into the bundle model straight away.
            UpdatePrices();
        }
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // After a failed initialization the controller stays null, so later purchases and
            // product requests are ignored.
            Debug.LogWarning("OnInitializeFailed InitializationFailureReason:" + error);
        }

        /// <summary>
        /// Billing readiness is not reported here. It comes from UpdatePrices once the store has
        /// initialised or fetched products.
        /// </summary>
        public override void Init()
        {
            IQ.bundleModel.ChangedEvent += HandleBundlesLoaded;
            IQ.iqResponseController.GetController<IQPurchaseController>().PurchaseEvent += HandlePurchaseEvent;
        }
        public override void RestorePurchases(){}

        public override void PurchaseProduct(Bundle aBundle, string aSource = null)
		{
            // Returns silently when not initialised or given a null bundle. No started or failed
            // event is raised in that case.
            if (aBundle == null || _storeController == null || _storeController.products == null)
            {
                return;
            }

            UnityEngine.Debug.Log("PMUB: PurchaseProduct: " + aBundle.id + ", source: " + aSource);

            UnityEngine.Purchasing.Product product = _storeController.products.WithID(AddPrefix(aBundle.id));
            // An ID the store does not know, or cannot sell, is treated as a free bundle rather
            // than a failure.
            if (product == null || !product.availableToPurchase)
            {
                TryToClaimFreeBundle(aBundle, aSource);
            }
            else
            {
                UnityEngine.Debug.Log("PMUB: Found product " + aBundle.id + " and it's availableToPurchase");
                _purchaseSource = aSource;
                _pendingBundle = aBundle;
                HandlePurchaseStarted(aBundle);
                _storeController.InitiatePurchase(product);
            }
		}

        /// <summary>
        /// Sets the same pending state as a paid purchase. When offline, success is reported at
        /// once. When online, a test_purchase request carrying the bundle id is verified, and the
        /// server's purchase event finishes it.
        /// </summary>
        private void TryToClaimFreeBundle(Bundle bundle, string source)
        {
            UnityEngine.Debug.Log("PMUB: Found free product: " + bundle.id);
            _purchaseSource = source;
            _pendingBundle = bundle;
            HandlePurchaseStarted(bundle);

            if (!IQ.server.IsOnline || !IQ.authenticationModel.Authenticated)
            {
                NDF.Debug.Log(string.Format("Not connected to IQ, so we accept the free bundle without verifying."));
                HandlePurchaseSuccess(bundle);
                return;
            }

            IQPurchaseRequest purchaseRequestJson = new IQPurchaseRequest();
            purchaseRequestJson.test_purchase = true;
            purchaseRequestJson.bundle_id = bundle.id;

            VerifyPurchase(GetIQPlatform().ToUpper(), bundle.id, purchaseRequestJson);
        }

        /// <summary>
        /// Builds IDs from every model bundle via AddPrefix, plus each extra id whose prefixed form
        /// is not already listed. For example, bundles "a" and "b" with extras ["b","c"] give three
        /// IDs. Each is fetched as a Consumable. A successful fetch re-merges prices; a failure is
        /// only logged.
        /// </summary>
        public override void RequestProductData(IList<string> aProductIDs = null)
        {
            if (_storeController == null)
            {
                UnityEngine.Debug.LogWarning("Tried to request product data before initializing!");
                return;
            }

            List<string> ids = new List<string>();

            if (IQ.bundleModel.bundles != null)
            {
                foreach (Bundle per_bundle in IQ.bundleModel.bundles)
                {
                    ids.Add(AddPrefix(per_bundle.id));
                }
            }

            if (aProductIDs != null)
            {
                foreach (string productID in aProductIDs)
                {
                    if (!ids.Contains(AddPrefix(productID)))
                    {
                        ids.Add(AddPrefix(productID));
                    }
                }
            }

            HashSet<ProductDefinition> productDefinitions = new HashSet<ProductDefinition>();
            foreach (string id in ids)
            {
                productDefinitions.Add(new ProductDefinition(id, ProductType.Consumable));
            }

            Debug.LogFormat("[ProductManagerUnity.RequestProductData]: Product IDs: {0}", string.Join(",", ids.ToArray()));

            _storeController.FetchAdditionalProducts(productDefinitions, () => {
                UnityEngine.Debug.Log("Fetched new products!");
                UpdatePrices();
            }, (obj) => {
                Debug.Log("Fetching additional products failed. Reason " + obj);
            });
        }

        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return _storeController != null && _storeExtensions != null;
        }

        /// <summary>
        /// Every bundle model change triggers a new fetch of store products.
        /// </summary>
        private void HandleBundlesLoaded()
        {
            Debug.Log("Bundles loaded for " + GetIQPlatform());
            RequestProductData();
        }

        private void HandlePurchaseEvent()
        {
            // Only an IQFrontAServ front also receives the AServ "zone" bought request.
            if ((IQ is IQFrontAServ))
            {
                AServBundleBoughtRequest request = new AServBundleBoughtRequest();
                AServMessage msg = new AServMessage("zone", request);
                IQ.MakeRequest(msg);
            }

            HandlePurchaseSuccess(_pendingBundle);
            _pendingBundle = null;
        }

        /// <summary>
        /// Walks every product the controller holds, not just the newly fetched ones. The decimal
        /// price is cast to float and formatted with the current culture, so 0.99 gives "0.99" or
        /// "0,99" depending on locale.
        /// </summary>
        private void UpdatePrices()
        {
            IList<Bundle> newBundles = new List<Bundle>();

            foreach (UnityEngine.Purchasing.Product product in _storeController.products.all)
            {
                Debug.Log("Received product: " + product.definition.id);
                Bundle bundle = IQ.bundleModel.GetBundle(StripPrefix(product.definition.id));

                // An unknown product becomes a new bundle for the current platform, carrying a
                // single Product with all-zero values.
                if (bundle == null)
                {
                    Debug.LogFormat("Creating new Bundle object (details: {0})", product);
                    Product bundleProduct = new Product(product.definition.id, 0, 0, 0, 0);
                    Bundle.BundleProductInfo bundleProductInfo = new Bundle.BundleProductInfo(0, bundleProduct);
                    bundle = new Bundle(StripPrefix(product.definition.id), 
                                        product.metadata.localizedTitle, product.metadata.localizedDescription,
                                        ((float)product.metadata.localizedPrice).ToString(), product.metadata.isoCurrencyCode,
                                        new List<Bundle.BundleProductInfo> { bundleProductInfo }, GetIQPlatform());
                }
                else
                {
                    bundle.price = ((float)product.metadata.localizedPrice).ToString();
                    bundle.currency = product.metadata.isoCurrencyCode;
                }

                newBundles.Add(bundle);
            }

            // The handler is unhooked so a change event from SetBundles does not reach
            // HandleBundlesLoaded. That handler would fetch products and land back here again.
            IQ.bundleModel.ChangedEvent -= HandleBundlesLoaded;
            IQ.bundleModel.SetBundles(newBundles);
            IQ.bundleModel.ChangedEvent += HandleBundlesLoaded;

            HandleReadyForBilling();
        }

        /// <summary>
        /// Android maps to "android"; iPhone and the macOS player or editor map to "itunes".
        /// Anything else, such as the Windows editor, gives "unknown".
        /// </summary>
        private string GetIQPlatform()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "android";
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.OSXEditor:
                    return "itunes";
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// Expects Unity IAP's receipt wrapper, whose "Payload" string holds JSON with "json" and
        /// "signature" keys. A receipt that deserialises to null yields an empty request. A missing
        /// Payload, json or signature key throws KeyNotFoundException.
        /// </summary>
        private IQPurchaseRequest CreatePurchaseRequest(string receipt)
        {
            IQPurchaseRequest purchaseRequestJson = new IQPurchaseRequest();

            Dictionary<string, string> receiptDict = JsonConvert.DeserializeObject<Dictionary<string, string>>(receipt);
            if (null == receiptDict)
                return purchaseRequestJson;

            UnityEngine.Debug.Log("## DUMP::WRAPPER ##");
            UnityEngine.Debug.Log(receiptDict);

            Dictionary<string, string> gpInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(receiptDict["Payload"]);
            UnityEngine.Debug.Log("## DUMP::PAYLOAD::JSON ##");
            UnityEngine.Debug.Log(gpInfo["json"]);

            purchaseRequestJson.signature = gpInfo["signature"];
            // Uses the same format as the OpenIAB path: the raw signature, plus the purchase JSON
            // UTF-8 encoded and then Base64 encoded.
            purchaseRequestJson.data = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(gpInfo["json"]));

            UnityEngine.Debug.Log(JsonConvert.SerializeObject(purchaseRequestJson));

            return purchaseRequestJson;
        }
	}
}
