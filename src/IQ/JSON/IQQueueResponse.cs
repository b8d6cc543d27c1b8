/*
 * Reply data type for method queue, adding nothing to IQData.
 */
namespace IQ.JSON
{
    public class IQQueueResponse : IQData
    {
    }
}
