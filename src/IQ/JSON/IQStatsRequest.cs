/*
 * Request data whose one flag, previous, is set by the constructor.
 */
namespace IQ.JSON
{
    public class IQStatsRequest : IQData
    {
        public bool previous;

        public IQStatsRequest(bool aPrevious)
        {
            previous = aPrevious;
        }
    }
}
