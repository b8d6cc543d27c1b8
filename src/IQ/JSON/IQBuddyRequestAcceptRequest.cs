/*
 * Request data that carries only the integer author_id.
 */
namespace IQ.JSON
{
    public class IQBuddyRequestAcceptRequest : IQData
    {
        public int author_id;
    }
}
