using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// Ids of the players sent a gift within the asked timespan.
    /// </summary>
    public class IQGiftRecipientsResponse : IQData
    {
        public IList<int> gift_recipients;
    }
}
