/*
 * A list message of T that also carries extra IQSingleMessage entries in include.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQListMessageHTTPRequest<T> : IQListMessage<T>
    {
        public IList<IQSingleMessage> include;

        public IQListMessageHTTPRequest(string aMethod, List<T> aData) : base(aMethod, aData)
        {
        }
    }
}
