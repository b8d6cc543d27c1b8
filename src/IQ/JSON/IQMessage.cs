using Newtonsoft.Json;

namespace IQ.JSON
{
    /// <summary>
    /// An IQ call: the method names the server action and the controller that takes the reply.
    /// </summary>
    public class IQMessage : Message
    {
        public enum MessageType
        {
            SINGLE,
            LIST
        }

        public string method;

        [JsonIgnore]
        public virtual MessageType Type
        {
            get { return MessageType.SINGLE; }
        }
    }
}
