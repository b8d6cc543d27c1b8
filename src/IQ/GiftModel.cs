/*
 * Holds the gift lists the server sends. The setters replace the lists outright. Reset, which the
 * constructor also runs, puts empty lists back, so neither list is null before the first set.
 */
using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// Gifts received and the ids of players who were recently sent one.
    /// </summary>
    public class GiftModel : Model
    {
        public IList<Gift> gifts { get; private set; }
        public IList<int> giftRecipients { get; private set; }

        public GiftModel(IQFront aIQ) : base(aIQ)
        {
            Reset();
        }

        /// <summary>
        /// Stores the caller's list itself, so later changes to it show here; null replaces the
        /// empty list.
        /// </summary>
        public void SetGiftList(IList<Gift> aGifts)
        {
            gifts = aGifts;
        }

        public void SetGiftRecipients(IList<int> aRecipients)
        {
            giftRecipients = aRecipients;
        }

        public override void Reset()
        {
            gifts = new List<Gift>();
            giftRecipients = new List<int>();
        }
    }
}
