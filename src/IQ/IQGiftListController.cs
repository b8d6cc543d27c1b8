/*
 * Requests a gift list, optionally for one given user, through the server, and stores the reply's
 * gifts in the gift model.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQGiftListController : ServerController
    {

        public IQGiftListController(IQFront aIQ) : base( aIQ )
        {
        }

        public void RequestGiftList(int? aUserID = null)
        {
            IQGiftListRequest lGiftListRequest = new IQGiftListRequest();
            // If no id is passed, user_id keeps whatever value the request object sets, so
            // RequestGiftList() sends no chosen user.
            if (aUserID.HasValue) {
                lGiftListRequest.user_id = aUserID;
            }
            var lMessage = new IQSingleMessage( "giftlist", lGiftListRequest );

            IQ.server.MakeRequest( lMessage );
        }

        public override void DataReceived(Data aData)
        {
            IQGiftListResponse lResponse = (IQGiftListResponse)aData;

            IQ.giftModel.SetGiftList( lResponse.gifts );
        }

    }

}
