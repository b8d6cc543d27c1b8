/*
 * Request data holding the one key passed to the constructor.
 */
namespace IQ.JSON
{
    public class IQDataLoadRequest : IQData
    {
        public string key;

        public IQDataLoadRequest(string aKey)
        {
            key = aKey;
        }
    }
}
