/*
 * Request data for a score: score, level, duration, end_reason, round_id and a list of
 * ScoreProductInfo.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQScoreRequest : IQData
    {
        public int score;
        public int level;
        public int duration;
        public string end_reason;
        public int round_id;
        public List<ScoreProductInfo> products;
    }
}
