/*
 * Reply data for method time: the server time as unix_time seconds in an int.
 */
namespace IQ.JSON
{
    public class IQTimeResponse : IQData
    {
        public int unix_time;
    }
}
