/*
 * Read when a reply's method is error: a code, method and message.
 */
namespace IQ.JSON
{
    public class IQErrorResponse : IQData
    {
        public int error;
        public string method;
        public string message;
    }
}
