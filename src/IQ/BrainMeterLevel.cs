/*
 * Holds one brain-meter reward level with its id, level number, threshold and bundles; values are
 * set only through the constructor.
 */
using System.Collections.Generic;

namespace IQ
{
    public class BrainMeterLevel
    {
        public BrainMeterLevel(int aID, int aLevel, int aThreshold, List<Bundle> aBundles)
        {
            id = aID;
            level = aLevel;
            threshold = aThreshold;
            // Stores the caller's list reference, so later changes to that list show through
            // bundles.
            bundles = aBundles;
        }

        public int id { get; private set; }
        public int level { get; private set; }
        public int threshold { get; private set; }
        public IList<Bundle> bundles { get; private set; }
    }
}
