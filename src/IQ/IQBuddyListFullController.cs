/*
 * Fetches the full buddy list and stores it in the players model. Sending and receiving are
 * separate steps: RequestBuddyListFull only sends a "buddylistfull" message through the server,
 * and DataReceived handles the answer later when it arrives.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQBuddyListFullController : ServerController
    {

        public IQBuddyListFullController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQBuddyListFullResponse lResponse = (IQBuddyListFullResponse)aData;

            IQ.playersModel.SetBuddyList( lResponse.list );
        }

        public void RequestBuddyListFull()
        {
            IQBuddyListFullRequest lBuddyListFullRequest = new IQBuddyListFullRequest();
            var lMessage = new IQSingleMessage( "buddylistfull", lBuddyListFullRequest );

            IQ.server.MakeRequest( lMessage );
        }
    }

}
