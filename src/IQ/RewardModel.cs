/*
 * Holds the brain meter levels passed to SetLevels, indexed from 0, and reads each level's
 * threshold and bundles by that index. ChangedEvent fires after SetLevels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace IQ
{
    public class RewardModel : Model
    {
        public delegate void ChangedDelegate();

        public event ChangedDelegate ChangedEvent;

        public IList<BrainMeterLevel> levels { get; private set; }

        public RewardModel(IQFront aIQ)
            : base(aIQ)
        {
        }

        public void SetLevels(IList<BrainMeterLevel> aLevels)
        {
            levels = aLevels;

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        public int numberOfLevels
        {
            get
            {
                if (levels == null)
                {
                    // Before SetLevels has run there are no levels to count.
                    return 0;
                }

                return levels.Count;
            }
        }

        public BrainMeterLevel GetLevel(int aBrainMeterLevel)
        {
            // An index outside 0 to Count-1 is logged, and the list is then indexed with it
            // regardless.
            if (aBrainMeterLevel < 0 || aBrainMeterLevel >= levels.Count)
            {
                Debug.LogWarningFormat("Invalid brain meter level: {0}", aBrainMeterLevel);
            }

            return levels[aBrainMeterLevel];
        }

        public int GetThreshold(int aLevel)
        {
            // Indexes levels directly, with no range check or warning, as GetBundles does too.
            return levels[aLevel].threshold;
        }

        public IList<Bundle> GetBundles(int aLevel)
        {
            return levels[aLevel].bundles;
        }

        public override void Reset()
        {
            // Clears the list object passed to SetLevels instead of dropping the reference, so the
            // caller's list is emptied as well.
            if (levels != null) levels.Clear();
        }
    }
}
