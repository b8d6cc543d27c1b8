namespace IQ
{
    /// <summary>
    /// Base of every message a front sends.
    /// </summary>
    public class Message
    {
        public Message() { }
    }
}
