/*
 * Request type that adds no fields of its own to IQData.
 */
namespace IQ.JSON
{
    public class IQTimeRequest : IQData
    {
    }
}
