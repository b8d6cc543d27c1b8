/*
 * Requests user data and, when the response arrives, stores each user with the data type that
 * matches the compact flag used for that request. The flag is remembered under a key made from the
 * comma-joined user ids. The response builds the same key from the ids it returns, so the ids must
 * come back in the same order. Each key is removed once it is used.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IQ
{
    public class IQUserController : ServerController
    {
        private IDictionary<string, bool> isCompact;

        public IQUserController(IQFront aIQ) : base(aIQ)
        {
            isCompact = new Dictionary<string, bool>();
        }

        public override void DataReceived(Data aData)
        {
            var userResponse = (JSON.IQUserResponse) aData;

            if (userResponse.list != null)
            {
                // For a list of ids 12 and 7 the key is "12,7", the same key that User built for
                // that request.
                string key = String.Join(",",
                    userResponse.list.Select(user => user.id.ToString()).ToArray());

                bool compact;
                // An unknown key leaves compact false, so those users are stored as FBUser.
                isCompact.TryGetValue(key, out compact);
                isCompact.Remove(key);

                foreach (JSON.IQUserResponse user in userResponse.list)
                {
                    IQ.playersModel.SetUser(user, false, compact ? PlayersModel.DataType.IQUser : PlayersModel.DataType.FBUser);
                }
            }
            else
            {
                // A single-user response has no list, so its key is just its id; a one-id request
                // builds the same key.
                var key = userResponse.id.ToString();

                bool compact;
                isCompact.TryGetValue(key, out compact);
                isCompact.Remove(key);

                IQ.playersModel.SetUser(userResponse, false, compact ? PlayersModel.DataType.IQUser : PlayersModel.DataType.FBUser);
            }
        }

        public void User(IList<int> aUserIDs, bool aCompact = false)
        {
            string key = String.Join(",",
                    aUserIDs.Select(userid => userid.ToString()).ToArray());
            // Asking again for the same ids before a reply arrives overwrites the remembered flag.
            isCompact[key] = aCompact;

            JSON.IQUserRequest data = new JSON.IQUserRequest();
            data.previous = false;
            data.compact = aCompact;
            data.id = aUserIDs;
            JSON.IQSingleMessage request = new JSON.IQSingleMessage("user", data);
            IQ.MakeRequest(request);
        }
    }
}
