using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// A call whose data is a list of items.
    /// </summary>
    public class IQListMessage<T> : IQMessage
    {
        public List<T> data;

        public IQListMessage(string aMethod, List<T> aData)
        {
            method = aMethod;
            data = aData;
        }

        public override MessageType Type
        {
            get { return MessageType.LIST; }
        }
    }
}
