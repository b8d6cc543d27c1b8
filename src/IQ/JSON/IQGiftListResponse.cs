/*
 * Reply data for method giftlist: its gifts as Gift objects.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQGiftListResponse : IQData
    {
        public IList<Gift> gifts;
    }
}
