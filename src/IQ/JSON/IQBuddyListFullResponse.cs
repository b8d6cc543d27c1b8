/*
 * Reply data for method buddylistfull: IQUserResponse entries; the nested subclass adds nothing.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQBuddyListFullResponse : IQData
    {
        public class IQBuddyUserResponse : IQUserResponse
        {
        }

        public IList<IQUserResponse> list;
    }
}
