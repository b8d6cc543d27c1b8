/*
 * Wraps a platform store behind virtual hooks and turns purchase outcomes into events for game
 * code. Derived classes override Init, RestorePurchases, PurchaseProduct and RequestProductData,
 * then report results through the public Handle methods. Each Handle method raises its event only
 * when the event has subscribers. Failures reported by the IQPurchaseController are routed into
 * the same PurchaseFailedEvent. VerifyPurchase sends a completed store transaction to the server
 * as a purchase request that also asks for the product list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace IQ
{
    public abstract class ProductManager: IProductManager
    {
        public IQFront IQ{get; private set;}

        public delegate void ReadyForBillingHandler();
        public event ReadyForBillingHandler ReadyForBillingEvent;
        public delegate void PurchaseSuccessHandler(Bundle aBundle, string aSource);
        public event PurchaseSuccessHandler PurchaseStartedEvent;
        public event PurchaseSuccessHandler PurchaseSuccessEvent;
        public delegate void PurchaseFailedHandler(string aError, string aSource);
        public event PurchaseFailedHandler PurchaseFailedEvent;
        public delegate void PurchaseRestoreSuccessHandler();
        public event PurchaseRestoreSuccessHandler PurchaseRestoreSuccessEvent;
        public delegate void PurchaseRestoreFailedHandler();
        public event PurchaseRestoreFailedHandler PurchaseRestoreFailedEvent;
        /// <summary>
        /// The started, success and failed events pass this as their source argument; nothing in
        /// this class assigns it, so it stays null unless a derived class sets it.
        /// </summary>
        protected string _purchaseSource;

        /// <summary>
        /// Init is virtual and is called from here, so a derived override runs before the derived
        /// constructor's own body and cannot rely on fields that body sets.
        /// </summary>
        public ProductManager(IQFront aIQ){
            IQ = aIQ;
            IQ.GetController<IQPurchaseController>().PurchaseFailedEvent += HandlePurchaseFailedEvent;
            Init();
        }

        /// <summary>
        /// Only the message text reaches HandlePurchaseFailed; the method name, error code and
        /// original message are dropped at this point.
        /// </summary>
        private void HandlePurchaseFailedEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage)
        {
            NDF.Debug.LogWarningFormat("Purchase failed ({0}): {1}", NDF.Debug.cat.PURCHASE, aError, aMessage);
            HandlePurchaseFailed(aMessage);
        }

        public virtual void Init(){
            Debug.LogWarning("[ProductManager.Init]: No default implementation");
        }

        public virtual void RestorePurchases(){
            Debug.LogWarning("[ProductManager.RestorePurchases]: No default implementation");
        }

        public virtual void PurchaseProduct(Bundle aBundle, string aSource = null){
            Debug.LogWarning("[ProductManager.PurchaseProduct]: No default implementation");
        }

        public virtual void RequestProductData(IList<string> aProductIDs = null){
            Debug.LogWarning("[ProductManager.RequestProductData]: No default implementation");
        }

        public void HandleReadyForBilling(){
            if(ReadyForBillingEvent != null){
                ReadyForBillingEvent();
            }
        }

        public void HandlePurchaseStarted(Bundle aBundle){
            if(PurchaseStartedEvent != null){
                PurchaseStartedEvent(aBundle, _purchaseSource);
            }
        }
        
        public void HandlePurchaseSuccess(Bundle aBundle){
            if(PurchaseSuccessEvent != null){
                PurchaseSuccessEvent(aBundle, _purchaseSource);
            }
        }

        public void HandlePurchaseFailed(string aError){
            if(PurchaseFailedEvent != null){
                PurchaseFailedEvent(aError, _purchaseSource);
            }
        }

        public void HandlePurchaseRestoreSuccess(){
            if(PurchaseRestoreSuccessEvent != null){
                PurchaseRestoreSuccessEvent();
            }
        }

        public void HandlePurchaseRestoreFailed(){
            if(PurchaseRestoreFailedEvent != null){
                PurchaseRestoreFailedEvent();
            }
        }

        /// <summary>
        /// Builds the store-side id by putting Config.BUNDLE_PREFIX in front of the given id;
        /// StripPrefix undoes it.
        /// </summary>
        protected string AddPrefix(string aID){
            return string.Format("{0}{1}", Config.BUNDLE_PREFIX, aID);
        }

        /// <summary>
        /// Removes as many leading characters as the prefix has without checking that they match,
        /// so StripPrefix(AddPrefix(id)) gives back id, and an input shorter than the prefix
        /// throws.
        /// </summary>
        protected string StripPrefix(string aID){
            return aID.Substring(Config.BUNDLE_PREFIX.Length);
        }

        public void VerifyPurchase(string storeName, string purchaseType, IQ.JSON.IQPurchaseRequest purchase) {
            this.IQ.logController.ClientDebug(string.Format("{0} transaction: {1}", storeName, purchaseType));
            
			// The purchase message carries an included products request, so one HTTP call both
			// submits the transaction and fetches product data.
			IQ.JSON.IQSingleMessageHTTPRequest singleMessage = new IQ.JSON.IQSingleMessageHTTPRequest("purchase", purchase);
			singleMessage.include = new List<IQ.JSON.IQSingleMessage>() { new IQ.JSON.IQSingleMessage("products", new IQ.JSON.IQProductsRequest()) };
            
			this.IQ.MakeRequest(singleMessage);
        }
    }
}
