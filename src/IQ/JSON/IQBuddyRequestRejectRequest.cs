/*
 * Same shape as the accept request: only an author_id integer.
 */
namespace IQ.JSON
{
    public class IQBuddyRequestRejectRequest : IQData
    {
        public int author_id;
    }
}
