/*
 * Reply data for method feed: link, caption, description and picture strings.
 */
namespace IQ.JSON
{
    public class IQFeedResponse : IQData
    {
        public string link;
        public string caption;
        public string description;
        public string picture;
    }
}
