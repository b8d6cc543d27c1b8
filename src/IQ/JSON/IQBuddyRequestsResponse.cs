/*
 * Reply data for method buddyrequests: two user lists, request_senders and request_receivers.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQBuddyRequestsResponse : IQData
    {
        public IList<IQUserResponse> request_senders;
        public IList<IQUserResponse> request_receivers;
    }
}
