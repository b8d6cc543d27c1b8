/*
 * Request type that adds nothing to the fields of IQData.
 */
namespace IQ.JSON
{
    public class IQBundlesRequest : IQData
    {
    }
}
