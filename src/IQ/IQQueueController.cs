/*
 * Reports queue results through two events. QueueSuccessEvent carries each queue reply, and
 * QueueFailedEvent forwards errors that the shared error manager reports for the "queue" method.
 * The constructor subscribes to the error manager, so failures are caught from creation onward.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQQueueController : ServerController
    {

        public IQQueueController(IQFront aIQ) : base( aIQ )
        {
            IQ.errorManager.ErrorEvent += new ErrorManager.ErrorDelegate( HandleErrorEvent );
        }

        public delegate void HandleQueueSuccess(IQQueueResponse aResponse);
        public event HandleQueueSuccess QueueSuccessEvent;

        public delegate void HandleQueueFailed();
        public event IQErrorController.ErrorDelegate QueueFailedEvent;

        private void HandleErrorEvent(string aMethod, int aError, string aMessage)
        {
            if (aMethod != "queue")
                return;
            if (QueueFailedEvent != null) {
                // The original message argument is left out here, so subscribers receive null for
                // it.
                QueueFailedEvent( aMethod, aError, aMessage );
            }
        }

        public override void DataReceived(Data aData)
        {
            IQQueueResponse lResponse = (IQQueueResponse)aData;

            if (QueueSuccessEvent != null) {
                QueueSuccessEvent( lResponse );
            }
        }
    }

}
