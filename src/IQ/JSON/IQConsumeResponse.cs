/*
 * Reply data type for method consume, adding no fields.
 */
namespace IQ.JSON
{
    public class IQConsumeResponse : IQData
    {
    }
}
