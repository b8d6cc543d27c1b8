/*
 * Asks the server for gift recipients within a timespan and of a given type, and stores the
 * reply's gift_recipients in the gift model.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQGiftRecipientsController : ServerController
    {

        public IQGiftRecipientsController(IQFront aIQ) : base( aIQ )
        {
        }

        public void RequestGiftRecipients(int aTimespan, string aType)
        {
            IQSingleMessage lMessage = RequestGiftRecipients<IQSingleMessage>( aTimespan, aType );
            IQ.server.MakeRequest( lMessage );
        }

        /// <summary>
        /// Builds the "giftrecipients" message without sending it; the non-generic overload builds
        /// it the same way and then sends it through the server.
        /// </summary>
        public IQSingleMessage RequestGiftRecipients<T>(int aTimespan, string aType) where T: IQSingleMessage
        {
            IQGiftRecipientsRequest lGiftRecipientsRequest = new IQGiftRecipientsRequest( aTimespan, aType );
            return new IQSingleMessage( "giftrecipients", lGiftRecipientsRequest );
        }

        public override void DataReceived(Data aData)
        {
            IQGiftRecipientsResponse lResponse = (IQGiftRecipientsResponse)aData;

            IQ.giftModel.SetGiftRecipients( lResponse.gift_recipients );
        }

    }

}
