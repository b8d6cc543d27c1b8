/*
 * Request data that carries only the integer receiver_id.
 */
namespace IQ.JSON
{
    public class IQBuddyRequestRequest : IQData
    {
        public int receiver_id;
    }
}
