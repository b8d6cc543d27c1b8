/*
 * Fetches pending buddy requests: RequestBuddyRequests sends an empty "buddyrequests" request
 * through the server, and DataReceived passes both of the reply's lists, the request senders and
 * the request receivers, to the players model in a single call.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyRequestsController : ServerController
    {

        public IQBuddyRequestsController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQBuddyRequestsResponse lResponse = (IQBuddyRequestsResponse)aData;

            IQ.playersModel.SetBuddyRequests(lResponse.request_senders, lResponse.request_receivers);
        }

        public void RequestBuddyRequests(int aUserID)
        {
            IQBuddyRequestsRequest req = new IQBuddyRequestsRequest();
            var lMessage = new IQSingleMessage( "buddyrequests", req );
            IQ.server.MakeRequest( lMessage );
        }

    }

}
