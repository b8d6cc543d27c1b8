/*
 * Request type with no fields of its own beyond IQData.
 */
namespace IQ.JSON
{
    public class IQCitiesRequest : IQData
    {
    }
}
