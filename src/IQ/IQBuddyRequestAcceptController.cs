/*
 * Accepts a buddy request by sending "buddyrequestaccept" through the server, with the given user
 * id placed in author_id; DataReceived does nothing with the reply, so nothing local is updated on
 * success.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestAcceptController : ServerController
    {

        public IQBuddyRequestAcceptController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
        }

        public void RequestBuddyRequestAccept(int aUserID)
        {
            IQBuddyRequestAcceptRequest lBuddyRequestAcceptRequest = new IQBuddyRequestAcceptRequest();
            lBuddyRequestAcceptRequest.author_id = aUserID;
            var lMessage = new IQSingleMessage( "buddyrequestaccept", lBuddyRequestAcceptRequest );
            IQ.server.MakeRequest( lMessage );
        }
    }

}
