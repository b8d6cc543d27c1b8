/*
 * Reply data type for method sendgift, adding no fields to IQData.
 */
namespace IQ.JSON
{
    public class IQSendGiftResponse : IQData
    {
    }
}
