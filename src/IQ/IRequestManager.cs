/*
 * Lets callers queue one IQSingleMessage, a method name with its data.
 */
using IQ.JSON;

namespace IQ
{
    public interface IRequestManager
    {
        void AddToQueue(IQSingleMessage aMessage);
    }
}
