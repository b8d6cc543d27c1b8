/*
 * Request data with a string id and integer level and amount.
 */
namespace IQ.JSON
{
    public class IQConsumeRequest : IQData
    {
        public string id;
        public int level;
        public int amount;
    }
}
