/*
 * Request type adding no fields of its own to IQData.
 */
namespace IQ.JSON
{
    public class IQCountriesRequest : IQData
    {
    }
}
