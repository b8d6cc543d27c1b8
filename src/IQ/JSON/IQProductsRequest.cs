/*
 * Request type that adds no fields to IQData.
 */
namespace IQ.JSON
{
    public class IQProductsRequest : IQData
    {
    }
}
