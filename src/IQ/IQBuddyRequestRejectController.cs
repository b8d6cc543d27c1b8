/*
 * Rejects a buddy request by sending "buddyrequestreject" through the server, with the given user
 * id placed in author_id; DataReceived does nothing with the reply, so no local state changes.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestRejectController : ServerController
    {

        public IQBuddyRequestRejectController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
        }

        public void RequestBuddyRequestReject(int aUserID)
        {
            IQBuddyRequestRejectRequest lBuddyRequestRejectRequest = new IQBuddyRequestRejectRequest();
            lBuddyRequestRejectRequest.author_id = aUserID;
            var lMessage = new IQSingleMessage( "buddyrequestreject", lBuddyRequestRejectRequest );
            IQ.server.MakeRequest( lMessage );
        }
    }

}
