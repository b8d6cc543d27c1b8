using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// How to send an app request: the texts, and either an action with its object or filters.
    /// </summary>
    public class IQApprequestResponse : IQData
    {
        public string message;
        public string title;
        public string data;
        public string action_type;
        public string object_id;
        public long[] to;
        public IEnumerable<object> filters;
    }
}
