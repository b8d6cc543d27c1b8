/*
 * Reply data for method rewards: entries with id, level, threshold and bundles, a sequence of
 * strings.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    public class IQRewardsResponse : IQData
    {
        public class RewardInfo
        {
            public int id;
            public int level;
            public int threshold;
            public IEnumerable<string> bundles;
        }

        public IList<RewardInfo> list;
    }
}
