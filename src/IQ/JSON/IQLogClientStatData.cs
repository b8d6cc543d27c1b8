/*
 * Log data for a client stat: one string key with an integer value.
 */
namespace IQ.JSON
{
    public class IQLogClientStatData : AbstractLogData
    {
        public string key;
        public int value;

        public IQLogClientStatData(string aKey, int aValue)
        {
            key = aKey;
            value = aValue;
        }
    }
}
