namespace IQ.JSON
{
    /// <summary>
    /// Asks who was sent a gift of the given type within the last timespan seconds.
    /// </summary>
    public class IQGiftRecipientsRequest : IQData
    {
        public int timespan;
        public string type;

        public IQGiftRecipientsRequest(int aTimespan, string aType)
        {
            timespan = aTimespan;
            type = aType;
        }
    }
}
