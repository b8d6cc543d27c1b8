/*
 * Request data pairing a key with a string value, both set by the constructor.
 */
namespace IQ.JSON
{
    public class IQDataSaveRequest : IQData
    {
        public string key;
        public string value;

        public IQDataSaveRequest(string aKey, string aValue)
        {
            key = aKey;
            value = aValue;
        }
    }
}
