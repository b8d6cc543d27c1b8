/*
 * Logs each error reply as a warning, then raises ErrorEvent with the failed method's name, the
 * error code, the error text and, when it is known, the message that caused the error.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQErrorController : ServerController
    {

        public IQErrorController(IQFront aIQ) : base( aIQ )
        {
        }

        public delegate void ErrorDelegate(string aMethod, int aErrorCode, string aErrorMessage, Message aOriginalMessage = null);
        public event ErrorDelegate ErrorEvent;

        public override void DataReceived(Data aData)
        {
            // A reply that arrives without its message is passed on with null as the original
            // message.
            DataReceived( aData, null );
        }

        public override void DataReceived(Data aData, Message aMessage)
        {
            IQErrorResponse lResponse = (IQErrorResponse)aData;
            Debug.LogWarningFormat( "Received error for '{0}': {1} ({2})", lResponse.method, lResponse.message, lResponse.error );

            if (ErrorEvent != null)
            {
                ErrorEvent( lResponse.method, lResponse.error, lResponse.message, aMessage );
            }
        }
    }

}
