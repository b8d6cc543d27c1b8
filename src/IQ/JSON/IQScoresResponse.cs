using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// One leaderboard per entry: type is "friends", "city", "country", "world" or
    /// "{city,country,world}_hall_of_fame".
    /// </summary>
    public class IQScoresResponse : IQData
    {
        public class ScoreInfo
        {
            public string type;
            public bool previous;
            public IList<IQUserResponse> list;
        }

        public IList<ScoreInfo> list;
    }
}
