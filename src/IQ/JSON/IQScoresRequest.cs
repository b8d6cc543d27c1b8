using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IQ.JSON
{
    /// <summary>
    /// Asks for the leaderboards of the current or the previous round, at most limit players
    /// each.
    /// </summary>
    public class IQScoresRequest : IQData
    {
        public enum ScoreType
        {
            All,
            Friends
        }

        public bool previous;
        [JsonConverter(typeof(StringEnumConverter))]
        public ScoreType type;
        public int limit;
        public bool compact;

        public IQScoresRequest(bool aPrevious, ScoreType aType, int aLimit, bool aCompact)
        {
            previous = aPrevious;
            type = aType;
            limit = aLimit;
            compact = aCompact;
        }
    }
}
