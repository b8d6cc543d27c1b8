/*
 * Stores the messages list from each messages reply in the players model as the player's own
 * messages.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQMessagesController : ServerController
    {
        public IQMessagesController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQMessagesResponse lResponse = (IQMessagesResponse)aData;

            IQ.playersModel.SetOwnMessages(lResponse.messages);
        }
    }

}
