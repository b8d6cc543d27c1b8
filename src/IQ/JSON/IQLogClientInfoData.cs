/*
 * Log data for client info: a message string and a data string, both set by the constructor.
 */
namespace IQ.JSON
{
    public class IQLogClientInfoData : AbstractLogData
    {
        public string message;
        public string data;

        public IQLogClientInfoData(string aMessage, string aData)
        {
            message = aMessage;
            data = aData;
        }
    }
}
