/*
 * Runs purchases through the Facebook Canvas pay dialog and sends successful payments on to the IQ
 * server. Init subscribes to the server's purchase event and reports billing ready at once, with
 * no product query. PurchaseProduct parks the bundle in _pendingPurchase and opens the dialog.
 * OnHandleFacebookPurchase then either clears that slot and reports failure, or sends a "purchase"
 * request carrying the Facebook payment_id. Completion comes later through HandlePurchaseEvent,
 * which takes and clears the slot and reports success. Because _pendingPurchase is a single slot,
 * only one payment can be in flight.
 */
using System;
using System.Collections.Generic;

using Facebook.Unity;
using IQ;
using IQ.JSON;
using Newtonsoft.Json;
using VELRATO;


namespace IQ
{
    public class ProductManagerFacebook : ProductManager
    {
        /// <summary>
        /// Non-null from PurchaseProduct until a failure path or the server's purchase event clears
        /// it. While it is set, any new PurchaseProduct call throws.
        /// </summary>
        private Bundle _pendingPurchase;

        /// <summary>
        /// Shape of a successful pay-dialog RawResult. It is read only for response.payment_id.
        /// </summary>
        private class FacebookPurchaseResponse
        {
            public class FacebookPurchaseResponseInfo
            {
                public long payment_id;
                public string amount;
                public string currency;
                public string quantity;
                public string status;
                public string signed_request;
            }

            public string callback_id;
            public FacebookPurchaseResponseInfo response;
        }

        /// <summary>
        /// Shape of the JSON found in IResult.Error. The user-facing message is taken from
        /// body["error"].message.
        /// </summary>
        private class FacebookPurchaseErrorResponse
        {
            public class FacebookPurchaseErrorInfo
            {
                public string message ;
                public string type    ;
                public int    code    ;
            }

            public int    code;
            public Dictionary<string,FacebookPurchaseErrorInfo> body;

            /// <summary>
            /// Sets code to 0 and body to an empty dictionary, so an object built without those
            /// JSON fields still has non-null defaults.
            /// </summary>
            public FacebookPurchaseErrorResponse()
            {
                code = 0;
                body = new Dictionary<string, FacebookPurchaseErrorInfo>();
            }
        }

        public ProductManagerFacebook(IQFront aIQ) : base (aIQ)
        {
            _pendingPurchase = null;
        }

        public override void Init()
        {
            // The server's purchase event is the only path to success. The dialog callback alone
            // never completes a purchase.
            IQ.iqResponseController.GetController<IQPurchaseController>().PurchaseEvent += HandlePurchaseEvent;
            HandleReadyForBilling();
        }

        public override void RestorePurchases()
        {
            NDF.Debug.Log("FB does not support restore purchases", NDF.Debug.cat.FACEBOOK);
        }

        public override void PurchaseProduct(Bundle aBundle, string aSource = null)
        {
            _purchaseSource = aSource;

            if (_pendingPurchase != null)
            {
                throw new Exception("Only one pending payment is supported");
            }
            HandlePurchaseStarted(aBundle);
            _pendingPurchase = aBundle;

            string product_url = string.Format("{0}/app/{1}/product/{2}", "https://store.example", Config.GAME_NAME, aBundle.id);
            FacebookDelegate<IPayResult> callback = OnHandleFacebookPurchase;

            // Asks for the "purchaseitem" action with quantity 1 and leaves the other optional
            // parameters null. OnHandleFacebookPurchase runs when the dialog returns.
            FB.Canvas.Pay(product_url, "purchaseitem", 1, null, null, null, null, null, callback);
        }

        private void HandlePurchaseEvent()
        {
            // The slot is read and cleared before success is reported, so a success handler that
            // starts another purchase does not hit the pending-payment exception.
            Bundle bundle = _pendingPurchase;
            _pendingPurchase = null;
            HandlePurchaseSuccess(bundle);

            // Only when the front is an IQFrontAServ is an extra AServBundleBoughtRequest sent to
            // "zone".
            if ((IQ is IQFrontAServ))
            {
                AServBundleBoughtRequest request = new AServBundleBoughtRequest();
                AServMessage msg = new AServMessage("zone", request);
                IQ.MakeRequest(msg);
            }
        }

        private void OnHandleFacebookPurchase(IResult result)
        {
            // Failure is recognised two ways: a non-empty Error string, or a RawResult that
            // contains "error_code".
            if (!string.IsNullOrEmpty(result.Error))
            {
                NDF.Debug.LogWarning("Got error from FB: " + result.Error, NDF.Debug.cat.FACEBOOK);
                FacebookPurchaseErrorResponse errorResponse = JsonConvert.DeserializeObject<FacebookPurchaseErrorResponse>(result.Error);

                _pendingPurchase = null;
                // If the error JSON deserialises to null, or body["error"] is null, the
                // NullReferenceException is caught and a generic message is reported instead.
                try
                {
                    HandlePurchaseFailed(errorResponse.body["error"].message);
                }
                catch(NullReferenceException)
                {
                    HandlePurchaseFailed("Unhandled error from Facebook");
             }
            }
            else
            {
                // The raw result is parsed loosely first, so an error payload can be detected
                // before the typed parse.
                Dictionary<string, object> responseData = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.RawResult);

                if (responseData.ContainsKey("error_code"))
                {
                    NDF.Debug.LogError(string.Format("Facebook returned error on purchase: {0} ({1})", responseData["error_message"], responseData["error_code"]), NDF.Debug.cat.FACEBOOK);

                    _pendingPurchase = null;
                    HandlePurchaseFailed(responseData["error_message"].ToString());
                    return;
                }

                NDF.Debug.Log(string.Format("Facebook returned success on purchase: {0}", result.RawResult), NDF.Debug.cat.FACEBOOK);

                FacebookPurchaseResponse purchaseResponse = JsonConvert.DeserializeObject<FacebookPurchaseResponse>(result.RawResult);
                IQ.GetController<IQLogController>().ClientDebug(string.Format("Facebook purchase: {0}", result.RawResult));
                IQPurchaseRequest purchaseRequestJson = new IQPurchaseRequest();

                // A missing response block only logs a warning. The purchase request is still
                // sent, with payment_id left unset.
                if (purchaseResponse != null && purchaseResponse.response != null)
                {
                    purchaseRequestJson.payment_id = purchaseResponse.response.payment_id.ToString();
                }
                else
                {
                    NDF.Debug.LogWarningFormat("Could not find payment_id from Facebook reply");
                }

                // A "products" request is included in the same HTTP message. _pendingPurchase
                // stays set until the server's purchase event arrives.
                IQSingleMessageHTTPRequest purchaseRequestMSG = new IQSingleMessageHTTPRequest("purchase", purchaseRequestJson);
                List<IQSingleMessage> includeMSGs = new List<IQSingleMessage>();
                includeMSGs.Add(new IQSingleMessage("products", new IQProductsRequest()));
                purchaseRequestMSG.include = includeMSGs;

                IQ.MakeRequest(purchaseRequestMSG);
            }
        }
    }
}
