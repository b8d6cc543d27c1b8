/*
 * Reply data for method user, filled from the JSON keys that share each field's name; under the
 * converter's settings a value that fails to convert is logged and left at its default.
 */
using System.Collections.Generic;

namespace IQ.JSON
{
    /// <summary>
    /// One player, or several in list when more than one was asked for.
    /// </summary>
    public class IQUserResponse : IQData
    {
        public class AchievementInfo
        {
            public int id;
        }

        /// <summary>
        /// A key missing from the reply leaves its field at 0, false or null, so a real 0 cannot be
        /// told from an absent value.
        /// </summary>
        public int id;
        public string first_name;
        public string last_name;
        public string gender;
        public string picture;
        public string high_resolution_picture;
        public string foreign_id;
        public string email;
        public string city;
        public string country;
        public int age;
        public string age_segment;
        /// <summary>
        /// created and last_purchase are kept as strings with no parsing, while last_seen is read
        /// as a number.
        /// </summary>
        public string created;
        public long last_seen;
        public string last_purchase;
        public int level;
        public bool mixpanel;
        /// <summary>
        /// The score fields are long while the ranks and counters are int.
        /// </summary>
        public long score;
        public long highscore;
        public long last_round_score;
        public int city_rank;
        public int country_rank;
        public int world_rank;
        public int previous_city_rank;
        public int last_round_country_rank;
        public int last_round_world_rank;
        public int consecutive_days;
        public int first_position_count_city;
        public int first_position_count_country;
        public int first_position_count_world;
        public bool iq_friend;
        public bool game_friend;
        public IList<AchievementInfo> achievements;
        /// <summary>
        /// Each entry in list is read with these same fields and can hold a list of its own.
        /// </summary>
        public IList<IQUserResponse> list;
    }
}
