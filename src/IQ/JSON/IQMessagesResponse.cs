/*
 * Reply data for method messages: entries holding only message_id.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQMessagesResponse : IQData
    {
        public class Message
        {
            public int message_id;
        }

        public IList<Message> messages;
    }
}
