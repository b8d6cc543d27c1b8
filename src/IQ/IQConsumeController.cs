/*
 * Reports the outcome of a consume call through two events. Success comes from DataReceived, which
 * raises ConsumeSuccessEvent with the reply. Failure comes from the shared error manager, which
 * the constructor subscribes to, filtered to the "consume" method. Subscribers must attach before
 * a reply or error arrives, since nothing is stored for later.
 */
using System.Reflection;
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQConsumeController : ServerController
    {

        public IQConsumeController(IQFront aIQ) : base( aIQ )
        {
            IQ.errorManager.ErrorEvent += new ErrorManager.ErrorDelegate( HandleErrorEvent );
        }

        public delegate void HandleConsumeSuccess(IQConsumeResponse aResponse);
        public event HandleConsumeSuccess ConsumeSuccessEvent;

        public delegate void HandleConsumeFailed();
        public event HandleConsumeFailed ConsumeFailedEvent;

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            // The error manager also reports errors for other methods here, so anything not named
            // "consume" is skipped.
            if (aMethod != "consume")
                return;
            // Both branches raise the failed event; codes other than 5035 are also logged as
            // unhandled.
            switch (aError) {
                case 5035:
                    FireConsumeFailedEvent();
                    break;
                default:
                    FireConsumeFailedEvent();
                    Debug.LogWarningFormat( "[{0}.{1}]: Unhandled error {2}: {3}", GetType().Name, MethodBase.GetCurrentMethod().Name, aError, aMessage );
                    break;
            }
        }

        public override void DataReceived(Data aData)
        {
            IQConsumeResponse lResponse = (IQConsumeResponse)aData;

            // When no one has subscribed, the success reply is dropped without any other effect.
            if (ConsumeSuccessEvent != null)
            {
                ConsumeSuccessEvent(lResponse);
            }
        }

        private void FireConsumeFailedEvent()
        {
            if (ConsumeFailedEvent != null)
            {
                ConsumeFailedEvent();
            }
        }
    }

}
