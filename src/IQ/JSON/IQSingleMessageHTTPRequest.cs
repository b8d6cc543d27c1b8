using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// A single call that may carry other calls; the server answers those as includes.
    /// </summary>
    public class IQSingleMessageHTTPRequest : IQSingleMessage
    {
        public IList<IQSingleMessage> include;

        public IQSingleMessageHTTPRequest(string aMethod, IQData aData) : base(aMethod, aData)
        {
        }
    }
}
