/*
 * Mock store for standalone builds: purchases never reach a real store and go straight to the IQ
 * server as test purchases. Init subscribes to the server's purchase event and reports billing
 * ready at once. PurchaseProduct records _pendingBundle and sends a "purchase" request flagged
 * test_purchase. The server's purchase event then completes it through HandlePurchaseEvent.
 * RestorePurchases reports success through a Loom-queued callback.
 */
using System.Collections.Generic;

using Facebook.Unity;
using IQ;
using IQ.JSON;
using Newtonsoft.Json;
using VELRATO;


namespace IQ
{
    public class ProductManagerStandalone : ProductManager
    {
        private const bool CONNECT_TO_IQLAYER = true;
        private const bool TEST_PURCHASE_SUCCESS = true;

        /// <summary>
        /// Set by PurchaseProduct, then taken and cleared by HandlePurchaseEvent.
        /// </summary>
        private Bundle _pendingBundle;

        public ProductManagerStandalone(IQFront aIQ) : base (aIQ)
        {
            NDF.Debug.Log("[ProductManagerStandalone]: Created", NDF.Debug.cat.STORE);
        }

        public override void Init()
        {
            IQ.GetController<IQPurchaseController>().PurchaseEvent += HandlePurchaseEvent;
            HandleReadyForBilling();
        }

        public override void RestorePurchases()
        {
            DelayedRestorePurchaseSuccess();
        }

        public override void PurchaseProduct(Bundle aBundle, string aSource = null)
        {
            NDF.Debug.Log("[ProductManagerStandalone.PurchaseProduct]: " + aBundle.id + (aSource != null ? string.Format(" (source: {0})", aSource) : string.Empty), NDF.Debug.cat.STORE);
            _purchaseSource = aSource;
            _pendingBundle = aBundle;
            HandlePurchaseStarted(aBundle);
            ValidatePurchase(aBundle);
        }

        /// <summary>
        /// Sends test_purchase true with the bundle id in place of a store receipt, and includes a
        /// "products" request in the same message.
        /// </summary>
        private void ValidatePurchase(Bundle aBundle)
        {
            NDF.Debug.Log(string.Format("{0} returned success on purchase: {1}", "(Mock) Standalone", aBundle), NDF.Debug.cat.STORE);

            IQPurchaseRequest purchaseRequestJson = new IQPurchaseRequest();
            purchaseRequestJson.test_purchase = true;
            purchaseRequestJson.bundle_id = aBundle.id;

            IQSingleMessageHTTPRequest purchaseRequestMSG = new IQSingleMessageHTTPRequest("purchase", purchaseRequestJson);
            List<IQSingleMessage> includeMSGs = new List<IQSingleMessage>();
            includeMSGs.Add(new IQSingleMessage("products", new IQProductsRequest()));
            purchaseRequestMSG.include = includeMSGs;

            IQ.MakeRequest(purchaseRequestMSG);
        }

        /// <summary>
        /// Queues the success report onto the main thread through Loom with a 0.5 argument, so it
        /// never runs inside the caller.
        /// </summary>
        private void DelayedFirePurchaseSuccess(Bundle aBundle)
        {
            Loom.QueueOnMainThread(() =>
            {
                HandlePurchaseSuccess(aBundle);
            }, 0.5f);
        }

        private void DelayedFirePurchaseFailed(Bundle aBundle)
        {
            Loom.QueueOnMainThread(() =>
            {
                HandlePurchaseFailed("Debug failed purchase id: " + aBundle.id);
            }, 0.5f);
        }

        private void DelayedRestorePurchaseSuccess()
        {
            Loom.QueueOnMainThread(() =>
            {
                HandlePurchaseRestoreSuccess();
            }, 0.5f);
        }

        /// <summary>
        /// Sends the AServ "zone" request only for an IQFrontAServ front. It then clears the
        /// pending bundle before reporting success, so a new purchase started by a success handler
        /// is kept.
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
    }
}
