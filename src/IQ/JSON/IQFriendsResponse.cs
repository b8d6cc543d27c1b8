/*
 * Reply data for method friends: a list of IQUserResponse.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQFriendsResponse : IQData
    {
        public IList<IQUserResponse> list;
    }
}
