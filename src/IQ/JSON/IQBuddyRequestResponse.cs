/*
 * Reply data type for method buddyrequest; it adds no fields.
 */
namespace IQ.JSON
{
    public class IQBuddyRequestResponse : IQData
    {
    }
}
