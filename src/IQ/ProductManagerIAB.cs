/*
 * Sells bundles through Google Play via OpenIAB and keeps the bundle model's prices in step with
 * the store. Init hooks the bundle model, the server purchase event and every OpenIAB event, then
 * starts OpenIAB. Once billingSupportedEvent sets _isInitialized, each bundle load queries the
 * inventory for prefixed SKUs. A successful query consumes leftover purchases, merges store prices
 * into the model and reports billing ready. A purchase stores _pendingBundle; on store success the
 * signed receipt goes to the server, and the server's purchase event completes it through
 * HandlePurchaseEvent. When offline or unauthenticated, the purchase completes immediately
 * instead.
 */
using System.Collections.Generic;
using System;
using System.Text;
using NDF;
using IQ.JSON;
using UnityEngine;
using MiniJSON;
using OnePF;
using Debug = NDF.Debug;
using VELRATO;


namespace IQ
{
    public class ProductManagerIAB : ProductManager
    {
        /// <summary>
        /// Set only by billingSupportedEvent. Until then, bundle updates cannot query prices.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// Replaced by each successful inventory query.
        /// </summary>
        private Inventory _inventory;
        /// <summary>
        /// The bundle being bought. It is taken and cleared only in HandlePurchaseEvent.
        /// </summary>
        private Bundle _pendingBundle;

        public ProductManagerIAB(IQFront aIQ) : base (aIQ)
        {
            Debug.Log("[ProductManagerIAB]: Created");
        }

        public override void Init()
        {
            Debug.Log("[ProductManagerIAB.Init]: Initing OpenIAB with Google Play");
            // Every bundle model change asks Google Play for prices, but only after billing is
            // supported.
            IQ.bundleModel.ChangedEvent += HandleBundlesLoaded;
            IQ.iqResponseController.GetController<IQPurchaseController>().PurchaseEvent += HandlePurchaseEvent;

            OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
            OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
            OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
            OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
            OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
            OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
            OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
            OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;

            string publicKey = Config.GOOGLE_LICENCE_KEY;
            Options options = new Options();
            // Allows 20 seconds for the inventory check and 10 seconds for store discovery.
            options.checkInventoryTimeoutMs = 20000;
            options.discoveryTimeoutMs = 10000;
            // Init never queries the inventory itself; queries come only from RequestProductData.
            // VERIFY_SKIP leaves receipt checking to the server, which receives the signature and
            // data.
            options.checkInventory = false;
            options.verifyMode = OptionsVerifyMode.VERIFY_SKIP;
            // Google Play is the only preferred and available store, keyed with
            // Config.GOOGLE_LICENCE_KEY.
            options.prefferedStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
            options.availableStoreNames = new string[] { OpenIAB_Android.STORE_GOOGLE };
            options.storeKeys = new Dictionary<string, string> {{ OpenIAB_Android.STORE_GOOGLE, publicKey }};
            options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
            OpenIAB.init(options);
        }

        public override void PurchaseProduct(Bundle aBundle, string aSource = null)
        {
            Debug.LogFormat("[ProductManagerIAB.PurchaseProduct]: {0} (source: {1})", aBundle.id, aSource == null ? "unset" : aSource);
            _purchaseSource = aSource;
            _pendingBundle = aBundle;
            HandlePurchaseStarted(aBundle);

            // The SKU is BUNDLE_PREFIX plus the lower-cased bundle id. For example, id "Gems_S"
            // becomes BUNDLE_PREFIX + "gems_s". The empty string is passed as the second argument.
            OpenIAB.purchaseProduct(Config.BUNDLE_PREFIX + aBundle.id.ToLower(), string.Empty);
        }

        public void HandleBundlesLoaded()
        {
            if (!_isInitialized)
            {
                Debug.LogWarning("Got bundle update. Billing supported event hasn't triggered, so we can't request product information. Verify public key and OpenIAB EventManager prefab existence in the scene.");
                return;
            }

            Debug.Log("Got bundle update. Requesting product prices from Google Play.");
            RequestProductData();
        }

        public override void RestorePurchases()
        {
            Debug.LogWarning("Android does not support restore purchases");
        }

        private void billingSupportedEvent() 
        {
            Debug.Log("billingSupportedEvent");
            _isInitialized = true;

            // Covers bundles that arrived before billing support was confirmed. Those earlier
            // updates were ignored by HandleBundlesLoaded, so the query is made here instead.
            if (IQ.bundleModel.bundles.Count > 0)
            {
                Debug.Log("We have already received bundle list. Requesting product prices from Google Play now.");
                RequestProductData();
            }
        }
		private void billingNotSupportedEvent( string error ) 
        {
            Debug.LogErrorFormat("billingNotSupportedEvent (error: {0})", error);
        }
		private void queryInventorySucceededEvent( Inventory inventory ) 
        {
            Debug.LogFormat("queryInventorySucceededEvent (inventory: {0})", inventory);

            if (inventory != null)
            {
                _inventory = inventory;

                // Every owned purchase is consumed, so consumable SKUs left over from an earlier
                // run can be bought again.
                foreach (Purchase purchase in _inventory.GetAllPurchases())
                {
                    Debug.LogWarningFormat("Found unconsumed product, consume: {0}", purchase.Sku);
                    OpenIAB.consumeProduct(purchase);
                }

                IList<Bundle> newBundles = new List<Bundle>();
                List<SkuDetails> allSkus = _inventory.GetAllAvailableSkus();

                foreach (SkuDetails detail in allSkus)
                {
                    UnityEngine.Debug.Log("Received product: " + detail);
                    // Store SKUs carry the prefix, so it is stripped to match bundle model ids.
                    Bundle bundle = IQ.bundleModel.GetBundle(StripPrefix(detail.Sku));

                    // A SKU the model does not know becomes a new "android" bundle. It takes its
                    // title, description, price and currency from the store, plus a single Product
                    // with all-zero values.
                    if (bundle == null)
                    {
                        Debug.LogFormat("Creating new Bundle object (details: {0})", detail);
                        Product bundleProduct = new Product(detail.Sku, 0, 0, 0, 0);
                        Bundle.BundleProductInfo bundleProductInfo = new Bundle.BundleProductInfo(0, bundleProduct);
                        bundle = new Bundle(StripPrefix(detail.Sku), detail.Title, detail.Description, 
                                            detail.Price, detail.CurrencyCode, 
                                            new List<Bundle.BundleProductInfo> {bundleProductInfo}, "android");
                    }
                    else
                    {
                        // A known bundle keeps its other data and takes only the store's price and
                        // currency.
                        bundle.price = detail.Price;
                        bundle.currency = detail.CurrencyCode;
                    }

                    // The list passed to SetBundles holds only bundles the store returned in this
                    // inventory.
                    newBundles.Add(bundle);
                }

                // The handler is unhooked around SetBundles so a change event from the model
                // cannot call HandleBundlesLoaded and queue another inventory query for this same
                // update.
                IQ.bundleModel.ChangedEvent -= HandleBundlesLoaded;
                IQ.bundleModel.SetBundles(newBundles);
                IQ.bundleModel.ChangedEvent += HandleBundlesLoaded;

                // Billing is reported ready only after prices have been merged.
                HandleReadyForBilling();
            }
        }
		private void queryInventoryFailedEvent( string error ) 
        {
            Debug.LogErrorFormat("queryInventoryFailedEvent (error: {0})", error);
        }

		private void purchaseSucceededEvent( Purchase purchase ) 
        {
            Debug.LogFormat("{0} returned success on purchase (purchase: {1})", purchase.AppstoreName, purchase);

            // When offline or unauthenticated, the purchase is completed at once through
            // HandlePurchaseEvent, with no server request.
            if (!IQ.server.IsOnline || !IQ.authenticationModel.Authenticated)
            {
                Debug.LogWarningFormat("Not connected to IQ, so we accept the purchase without verification (purchase: {0})", purchase);
                HandlePurchaseEvent();
                return;
            }

            IQ.GetController<IQLogController>().ClientDebug(string.Format("Google Play purchase: {0}", purchase));

            // The signature is sent as-is. OriginalJson is UTF-8 encoded and then Base64 encoded
            // into data.
            IQPurchaseRequest gpRequest = new IQPurchaseRequest { signature = purchase.Signature, data = Convert.ToBase64String(Encoding.UTF8.GetBytes(purchase.OriginalJson)) };
            IQSingleMessageHTTPRequest msg = new IQSingleMessageHTTPRequest("purchase", gpRequest);
            var includeMSGs = new List<IQSingleMessage>();
            includeMSGs.Add(new IQSingleMessage("products", new IQProductsRequest()));
            msg.include = includeMSGs;
            IQ.MakeRequest(msg);

            // The purchase is consumed right after the request is sent, without waiting for the
            // server's reply.
            OpenIAB.consumeProduct(purchase);
        }

		private void purchaseFailedEvent( int errorCode, string errorMessage ) 
        {
            Debug.LogErrorFormat("purchaseFailedEvent (code: {0}, message: {1})", errorCode, errorMessage);
            HandlePurchaseFailed(errorMessage);
        }
		private void consumePurchaseSucceededEvent( Purchase purchase )
        {
            Debug.LogFormat("consumePurchaseSucceededEvent (purchase: {0})", purchase);
        }
		private void consumePurchaseFailedEvent( string error )
        {
            Debug.LogErrorFormat("consumePurchaseFailedEvent (error: {0})", error);
        }
        
        /// <summary>
        /// Reached from the server's purchase event and directly from the offline path. It sends
        /// the AServ "zone" request first, then takes and clears _pendingBundle before reporting
        /// success.
        /// </summary>
        private void HandlePurchaseEvent()
        {
            if ((IQ is IQFrontAServ))
            {
                AServBundleBoughtRequest request = new AServBundleBoughtRequest();
                AServMessage msg = new AServMessage("zone", request);
                IQ.MakeRequest(msg);
            }

            Bundle bundle = _pendingBundle;
            _pendingBundle = null;
            HandlePurchaseSuccess(bundle);
        }

        /// <summary>
        /// Builds the SKU list from every model bundle with BUNDLE_PREFIX, then adds each extra id
        /// through AddPrefix unless that exact string is already listed. For example, bundles "a"
        /// and "b" with extras ["b","c"] yield three SKUs, if AddPrefix matches BUNDLE_PREFIX + id.
        /// The results arrive through queryInventorySucceededEvent.
        /// </summary>
        public override void RequestProductData(IList<string> aProductIDs = null)
        {
            List<string> ids = new List<string>();

            foreach (Bundle per_bundle in IQ.bundleModel.bundles)
            {
                ids.Add(Config.BUNDLE_PREFIX + per_bundle.id);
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

            Debug.LogFormat("[ProductManagerIAB.RequestProductData]: Product IDs: {0}", string.Join(",", ids.ToArray()));
            OpenIAB.queryInventory(ids.ToArray());
        }
    }
}
