/*
 * Reply data for method purchase, holding only the ok flag.
 */
namespace IQ.JSON
{
    public class IQPurchaseResponse : IQData
    {
        public bool ok;
    }
}
