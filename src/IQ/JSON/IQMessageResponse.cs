using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// A server reply: the data of the method called and the replies to its includes.
    /// </summary>
    public class IQMessageResponse : IQMessage
    {
        public IQData data;
        public IList<IQMessageResponse> includes = new List<IQMessageResponse>();
    }
}
