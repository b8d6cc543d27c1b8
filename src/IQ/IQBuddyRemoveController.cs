/*
 * Removes a buddy by sending a "buddyremove" message with the given user id through the server;
 * the reply reaches DataReceived, which does nothing, so no local state changes here.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyRemoveController : ServerController
    {

        public IQBuddyRemoveController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
        }

        public void RequestBuddyRemove(int aUserID)
        {
            IQBuddyRemoveRequest req = new IQBuddyRemoveRequest();
            req.user_id = aUserID;
            var lMessage = new IQSingleMessage( "buddyremove", req );
            IQ.server.MakeRequest( lMessage );
        }
    }

}
