/*
 * Sends a buddy request to another user as a "buddyrequest" message, with that user's id as
 * receiver_id, through the server.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestController : ServerController
    {

        public IQBuddyRequestController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            // The reply is cast but nothing is kept from it; the cast still throws
            // InvalidCastException if other data reaches this method.
            IQBuddyRequestResponse lResponse = (IQBuddyRequestResponse)aData;
        }

        public void RequestBuddyRequest(int aUserID)
        {
            IQBuddyRequestRequest req = new IQBuddyRequestRequest();
            req.receiver_id = aUserID;
            var lMessage = new IQSingleMessage( "buddyrequest", req );
            IQ.server.MakeRequest( lMessage );
        }
    }

}
