using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// Asks the server how to word an app request for a context, sent to the given players.
    /// </summary>
    public class IQApprequestRequest : IQData
    {
        public string context;
        public List<int> to;

        public IQApprequestRequest(string aContext, List<int> aTo)
        {
            context = aContext;
            to = aTo;
        }
    }
}
