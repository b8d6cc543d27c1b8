/*
 * Handles the friends reply: each listed user is added to the players model as a player if it is
 * missing, and is then recorded as a friend.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQFriendsController : ServerController
    {
        public IQFriendsController(IQFront aIQ) : base( aIQ )
        {
        }

        public override void DataReceived(Data aData)
        {
            IQFriendsResponse lResponse = (IQFriendsResponse)aData;

            foreach (IQUserResponse iNode in lResponse.list)
            {
                // The lookup comes first so that an existing player is not added twice; AddFriend
                // runs for found and newly added players alike.
                Player player = IQ.playersModel.GetPlayer(iNode.id, false);
                if (player == null)
                {
                    player = IQ.playersModel.AddPlayer(iNode, false, PlayersModel.DataType.IQUser);
                }
                IQ.playersModel.AddFriend(iNode);
            }
        }
    }

}
