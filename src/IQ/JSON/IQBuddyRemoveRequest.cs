/*
 * Request data that carries only the integer user_id.
 */
namespace IQ.JSON
{
    public class IQBuddyRemoveRequest : IQData
    {
        public int user_id;
    }
}
