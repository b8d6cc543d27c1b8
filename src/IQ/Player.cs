/*
 * Represents one player's profile, scores, ranks, achievements and flags as public fields. Each
 * instance gets a process-wide instance number. Helpers build display names and int views of the
 * long scores.
 */
using UnityEngine;
using System.Collections.Generic;

namespace IQ
{
    public class Player
    {
        /// <summary>
        /// Shared counter across all players; starts at 1 and goes up by one per constructed
        /// player.
        /// </summary>
        public static int nextInstanceId = 1;

        /// <summary>
        /// Tells apart separate Player objects that share the same id.
        /// </summary>
        public int instanceId;

        public string firstName;
        public string lastName;
        public string picture;
        public string high_resolution_picture;
        public string gender;
        public int id;
        public string foreignID;

        public long alltimescore;

        private long score;
        public long score_ts;

        public long lastseen;
        public int consecutive_days;
        public string created;
        public string countryid;
        public int countryrank;
        public int worldrank;

        public long lastRoundScore;

        public int lastRoundCountryRank;
        public int lastRoundWorldRank;

        public int level;
        public int age;
        public string agegroup;
        public bool mixpanel;

        public string email;

        public string lastPurchase;

        public int cityRank;
        public int lastRoundCityRank;

        public string city;

        public IList<Achievement> achievements;
        public int firstPositionCount_city;
        public int firstPositionCount_country;
        public int firstPositionCount_world;

        public bool whale;
        public bool dolphin;
        public bool minnow;
        public bool iqFriend;
        public bool gameFriend;

        public Player(int aID)
        {
            id = aID;
            instanceId = nextInstanceId;
            nextInstanceId++;
        }

        public long Score
        {
            get
            {
                return this.score;
            }
            set
            {
                this.score = value;
            }
        }

        public string FullName
        {
            get
            {
                // A null last name leaves a trailing space, e.g. "Ann ".
                return string.Format("{0} {1}", firstName, lastName);
            }
        }

        public string ParsedCity
        {
            get
            {
                // Example: "Oslo, Norway" gives "Oslo"; a null, empty or comma-free city is
                // returned as is.
                return string.IsNullOrEmpty(city) || !city.Contains(",") ? city : city.Split(',')[0];
            }
        }

        public override string ToString()
        {
            return string.Format("[Player]: {0} {1} (foreignId: {2}, id: {3}, instanceId: {4})", firstName, lastName, foreignID, id, instanceId);
        }

        /// <summary>
        /// These narrow long scores with an explicit cast, so only values within int range come
        /// through unchanged.
        /// </summary>
        public int IntAllTimeScore { get { return (int)alltimescore; } }
        public int IntScore { get { return (int)score; } }
        public int IntLastRoundScore { get { return (int)lastRoundScore; } }
    }
}
