namespace IQ.JSON
{
    public class IQPurchaseRequest : IQData
    {
        /// <summary>
        /// Set to claim a bundle without a store receipt; the server decides whether it is free.
        /// </summary>
        public bool test_purchase;
        public string bundle_id;
        public string signature;
        public string data;
        public string payment_id;
    }
}
