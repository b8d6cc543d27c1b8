/*
 * One call: the method name set on IQMessage plus its IQData payload.
 */
namespace IQ.JSON
{
    public class IQSingleMessage : IQMessage
    {
        public IQData data;

        public IQSingleMessage(string aMethod, IQData aData)
        {
            method = aMethod;
            data = aData;
        }
    }
}
