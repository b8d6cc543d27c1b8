/*
 * Request data that carries the single integer id.
 */
namespace IQ.JSON
{
    public class IQAwardLevelRequest : IQData
    {
        public int id;
    }
}
