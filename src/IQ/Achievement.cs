/*
 * Models an achievement as public fields filled in from outside, and derives a feed key from its
 * label and ordering. Two achievements count as equal when their ids match, whatever their other
 * fields hold. GetHashCode also uses only the id, so equal achievements land in the same hash
 * bucket.
 */
using System;

namespace IQ
{
    public class Achievement
    {
        public string name;
        public int id;
        public string label;
        public string description;
        public int ordering;
        public int points;
        public int threshold;
        public bool hidden;
        public string icon_small;
        public string icon_small_disabled;
        public string icon_large;
        public string icon_large_disabled;

        public Achievement() {}

        public string FeedContext
        {
            get
            {
                // Example: label "first_win" with ordering 2 gives "ACHIEVEMENT_first_win_2", and
                // the whole string is upper-cased, so the result is "ACHIEVEMENT_FIRST_WIN_2".
                string ret = "ACHIEVEMENT_" + label;
                // An ordering of zero or less adds no numeric suffix.
                if (this.ordering > 0)
                {
                    ret += "_" + this.ordering;
                }
                
                return ret.ToUpper();
            }
        }
        
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            Achievement p = obj as Achievement;
            // The cast to object forces a reference null check, so no overloaded == operator is
            // used.
            if ((object) p == null)
            {
                return false;
            }

            return (id == p.id);
        }

        public bool Equals(Achievement p)
        {
            if ((object) p == null)
            {
                return false;
            }

            return (id == p.id);
        }

        public override int GetHashCode()
        {
            return id.GetHashCode();
        }
    }
}
