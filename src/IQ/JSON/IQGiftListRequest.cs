namespace IQ.JSON
{
    public class IQGiftListRequest : IQData
    {
        /// <summary>
        /// Null asks for the signed-in player's gifts.
        /// </summary>
        public int? user_id;
    }
}
