/*
 * Reports purchase results through two events. A reply raises PurchaseEvent only when its ok flag
 * is true; a reply with ok set to false raises nothing. Errors that the shared error manager
 * reports for "purchase" are passed on through PurchaseFailedEvent, with no original message.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQPurchaseController : ServerController
    {

        public IQPurchaseController(IQFront aIQ) : base( aIQ )
        {
            IQ.errorManager.ErrorEvent += new ErrorManager.ErrorDelegate( HandleErrorEvent );
        }

        public delegate void PurchaseDelegate();
        public event PurchaseDelegate PurchaseEvent;

        public event IQErrorController.ErrorDelegate PurchaseFailedEvent;

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            if (aMethod != "purchase")
                return;
            if (PurchaseFailedEvent != null)
            {
                PurchaseFailedEvent(aMethod, aError, aMessage);
            }
        }

        public override void DataReceived(Data aData)
        {
            IQPurchaseResponse lResponse = (IQPurchaseResponse)aData;

            // The ok check comes first, so a failed reply is silent even when PurchaseEvent has
            // subscribers.
            if (lResponse.ok && PurchaseEvent != null)
            {
                PurchaseEvent();
            }
        }

    }

}
