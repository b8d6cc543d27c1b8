/*
 * Request data: a context string and the integer list to.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQFeedRequest : IQData
    {
        public string context;
        public List<int> to;
    }
}
