using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// Calls made while offline, sent together once the connection returns.
    /// </summary>
    public class IQQueueRequest : IQData
    {
        public class QueueRequestItem
        {
            public string method;
            public IQData data;
            /// <summary>
            /// Unix seconds when the call was queued.
            /// </summary>
            public int ts;

            public QueueRequestItem(string aMethod, IQData aData)
            {
                method = aMethod;
                data = aData;
            }
        }

        public List<QueueRequestItem> list;
    }
}
