/*
 * Reply data for method stats: peer_average_score, the previous flag, and for each gender a score
 * with its leader users.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQStatsResponse : IQData
    {
        public class GenderInfo
        {
            public string gender;
            public int score;
            public IList<IQUserResponse> leader;
        }

        public int peer_average_score;
        public bool previous;
        public IList<GenderInfo> genders;
    }
}
