/*
 * Turns a rewards response into brain-meter levels and replaces the reward model's levels with
 * them. Each level's bundle ids are resolved through the bundle model, so bundles must be loaded
 * before this runs.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    public class IQRewardsController : ServerController
    {
        public IQRewardsController(IQFront aIQ) : base(aIQ) { }

        public override void DataReceived(Data aData)
        {
            IQRewardsResponse response = aData as IQRewardsResponse;

            IList<BrainMeterLevel> levels = new List<BrainMeterLevel>();

            foreach (IQRewardsResponse.RewardInfo levelInfo in response.list)
            {
                List<Bundle> bundles = new List<Bundle>();

                foreach (string bundleID in levelInfo.bundles)
                {
                    // Keeps the bundles in the same order as the ids in the response.
                    bundles.Add(IQ.bundleModel.GetBundle(bundleID));
                }

                BrainMeterLevel level = new BrainMeterLevel(levelInfo.id, levelInfo.level, levelInfo.threshold, bundles);
                levels.Add(level);
            }

            IQ.rewardModel.SetLevels(levels);
        }
    }
}
