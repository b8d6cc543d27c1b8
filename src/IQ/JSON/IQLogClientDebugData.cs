/*
 * Log data carrying one free-form data string.
 */
namespace IQ.JSON
{
    public class IQLogClientDebugData : AbstractLogData
    {
        public string data;

        public IQLogClientDebugData(string aData)
        {
            data = aData;
        }
    }
}
