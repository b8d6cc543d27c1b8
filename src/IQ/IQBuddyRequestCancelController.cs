/*
 * Cancels a buddy request by sending "buddyrequestcancel" through the server, using an
 * IQBuddyRequestAcceptRequest with the user id in author_id; DataReceived does nothing with the
 * reply, so no local state changes.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestCancelController : ServerController
    {

        public IQBuddyRequestCancelController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
        }

        public void RequestBuddyRequestCancel(int aUserID)
        {
            IQBuddyRequestAcceptRequest lBuddyRequestCancelRequest = new IQBuddyRequestAcceptRequest();
            lBuddyRequestCancelRequest.author_id = aUserID;
            var lMessage = new IQSingleMessage( "buddyrequestcancel", lBuddyRequestCancelRequest );
            IQ.server.MakeRequest( lMessage );
        }
    }

}
