/*
 * Holds the game's leaderboards for friends, city, country and world, plus hall-of-fame lists for
 * the last three. Each Set method takes a fresh list from its caller, sorts it and replaces the
 * stored one. Friend, city, country and world setters also work out the local player's 1-based
 * rank before and after the change, and they raise OwnPositionChangedEvent when that rank moves.
 * Every setter ends by raising ChangedEvent with the board's ScoreType. Under an IQ fake rule, a
 * setter first raises the local player's score in the incoming data. King and queen lookups read
 * the top-ranked male and female from the stored lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NDF;

namespace IQ
{
    public class ScoreModel : Model
    {
        public delegate void ChangedDelegate(ScoreType aType);
        public delegate void ChangedKeyDelegate(string changedKey);
        /// <summary>
        /// Positions are 1-based, and they are null when the local player is not on the list.
        /// </summary>
        public delegate void OwnPositionChangedDelegate(ScoreType aType, int? aOldPosition, int? aNewPosition);
        public event OwnPositionChangedDelegate OwnPositionChangedEvent;
        public event ChangedDelegate ChangedEvent;

        /// <summary>
        /// Only raised by SetBestScoreThisWeek and zeroed by Reset.
        /// </summary>
        public int bestScoreThisWeek;

        public enum ScoreType: int
        {
            FRIEND,
            CITY,
            COUNTRY,
            WORLD,
            CITYHOF,
            COUNTRYHOF,
            WORLDHOF,
            TABLE
        }

        /// <summary>
        /// Sums Score over active friends only; inactive friends are not counted. For example,
        /// active friends scoring 120 and 80 give 200.
        /// </summary>
        public long TeamScore
        {
            get
            {
                long teamScore = 0;
                if(friendScores != null)
                {
                    foreach(Player friend in friendScores)
                    {
                        teamScore += friend.Score;
                    }
                }

                return teamScore;
            }
        }

        private int previousTeamscore;
        /// <summary>
        /// A plain stored value with no event; callers set it and Reset puts it back to 0.
        /// </summary>
        public int PreviousTeamScore
        {
            get { return previousTeamscore; }
            set 
            {
                previousTeamscore = value;
            }
        }

        /// <summary>
        /// Every list starts empty rather than null, so the getters and Take never meet a null list
        /// before the first Set call.
        /// </summary>
        public ScoreModel(IQFront aIQ) : base(aIQ)
		{
            previousTeamscore = 0;
            friendScores = new List<Player>();
            inactiveFriendScores = new List<Player>();
            cityScores = new List<Player>();
            countryScores = new List<Player>();
            worldScores = new List<Player>();
            cityHOFScores = new List<Player>();
            countryHOFScores = new List<Player>();
            worldHOFScores = new List<Player>();
		}

        // Friends
        private IList<Player> friendScores;
        private IList<Player> inactiveFriendScores;
        /// <summary>
        /// A limit of 0 returns the stored list itself, so caller edits change the model and
        /// Reset's Clear empties it. A positive limit returns a new list of at most aLimit entries.
        /// A negative limit throws.
        /// </summary>
        public IList<Player> GetFriendScores(int aLimit = 0)
        {
            if(aLimit == 0)
                return friendScores;
            if(aLimit > 0)
                return friendScores.Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        public IList<Player> GetInactiveFriendScores(int aLimit = 0)
        {
            if (aLimit == 0)
                return inactiveFriendScores;
            if (aLimit > 0)
                return inactiveFriendScores.Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // City
        private IList<Player> cityScores;
        public IList<Player> GetCityScores(int aLimit = 0)
        {
            if(aLimit == 0)
                return cityScores;
            if (aLimit > 0)
                return cityScores.Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // Country
        private IList<Player> countryScores;
        public IList<Player> GetCountryScores(int aLimit = 0)
        {
            if(aLimit == 0)
                return countryScores;
            if (aLimit > 0)
                return countryScores.Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // World
        private IList<Player> worldScores;
        public int getWorldScoresListLength(){ return worldScores != null ? worldScores.Count : 0; }
        public IList<Player> GetWorldScores(int aLimit = 0)
        {
            if(aLimit == 0)
                return worldScores;
            if (aLimit > 0)
                return worldScores.Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // FriendHOF
        public IList<Player> GetFriendHOFScores(int aLimit = 0)
        {
            if (aLimit == 0)
                return friendScores.OrderByDescending(x => x.alltimescore).ToList();
            if (aLimit > 0)
                return friendScores.OrderByDescending(x => x.alltimescore).Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // CityHOF
        private IList<Player> cityHOFScores;
        /// <summary>
        /// The stored list was already sorted by the same count in SetCityHOFScores. With a
        /// positive limit it is sorted again before taking entries; OrderByDescending is stable, so
        /// the order does not change.
        /// </summary>
        public IList<Player> GetCityHOFScores(int aLimit = 0)
        {
            if (aLimit == 0)
                return cityHOFScores;
            if (aLimit > 0)
                return cityHOFScores.OrderByDescending(x => x.firstPositionCount_city).Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // CountryHOF
        private IList<Player> countryHOFScores;
        public IList<Player> GetCountryHOFScores(int aLimit = 0)
        {
            if(aLimit == 0)
                return countryHOFScores;
            if(aLimit > 0)
                return countryHOFScores.OrderByDescending(x => x.firstPositionCount_country).Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        // WorldHOF
        private IList<Player> worldHOFScores;
        public IList<Player> GetWorldHOFScores(int aLimit = 0)
        {
            if(aLimit == 0)
                return worldHOFScores;
            if(aLimit > 0)
                return worldHOFScores.OrderByDescending(x => x.firstPositionCount_world).Take(aLimit).ToList();
            throw new Exception("Trying to get list with negative index");
        }

        public void SetFriendScores(IList<Player> aScores, bool aUseLastWeek)
        {
            // Under IMPROVE_FRIENDS, the local entry in the incoming, still unsorted list gets a
            // score one above the entry fakeImproveBy places ahead. For example, own position 5
            // with fakeImproveBy 2 gives index max(0, 4-2) = 2, so aScores[4].Score becomes
            // aScores[2].Score + 1. A larger fakeImproveBy clamps the index to the top entry. This
            // edits the caller's Player objects.
            if(IQ.FakeRule == IQFront.FakeRules.IMPROVE_FRIENDS){
                int? pos = GetOwnPositionOnList(aScores);
                if(pos.HasValue){
                    // get fake improvement value
                    int improveBy = Mathf.Max(0, pos.Value - 1 - IQ.fakeImproveBy);
                    IQ.fakeImproveChips = aScores[improveBy].Score + 1;
                    // set fake value
                    aScores[pos.Value - 1].Score = IQ.fakeImproveChips;
                }
            }
            // The old rank must be read before friendScores is replaced below.
            int? oldPosition = GetOwnPositionOnList(friendScores);

            friendScores = new List<Player>();
            inactiveFriendScores = new List<Player>();

            // A player counts as active when the metric chosen by aUseLastWeek is positive:
            // lastRoundScore when true, Score when false. A zero or negative value sends the
            // player to the inactive list, which keeps input order and is never sorted.
            foreach(Player player in aScores)
            {
                if((!aUseLastWeek && player.Score > 0) || (aUseLastWeek && player.lastRoundScore > 0))
                {
                    friendScores.Add(player);
                }
                else
                {
                    inactiveFriendScores.Add(player);
                }
            }
            // OrderByDescending is stable, so players with tied scores keep their input order.
            if(aUseLastWeek)
            {
                friendScores = friendScores.OrderByDescending(x => x.lastRoundScore).ToList();
            }
            else
            {
                friendScores = friendScores.OrderByDescending(x => x.Score).ToList();
            }

            int? newPosition = GetOwnPositionOnList(friendScores);

            // With nullable ints, null against null counts as unchanged. Joining or leaving the
            // list fires the event with one side null. ChangedEvent below fires on every call
            // regardless.
            if(oldPosition != newPosition && OwnPositionChangedEvent != null)
            {
                OwnPositionChangedEvent(ScoreType.FRIEND, oldPosition, newPosition);
            }

            if(ChangedEvent != null)
            {
                ChangedEvent(ScoreType.FRIEND);
            }
        }

        /// <summary>
        /// Same flow as friends, but with no active/inactive split: every player is kept and
        /// sorted.
        /// </summary>
        public void SetCityScores(IList<Player> aScores, bool aUseLastWeek)
        {
            if(IQ.FakeRule == IQFront.FakeRules.IMPROVE_CITY){
                int? pos = GetOwnPositionOnList(aScores);
                if(pos.HasValue){
                    // get fake improvement value
                    int improveBy = Mathf.Max(0, pos.Value - 1 - IQ.fakeImproveBy);
                    IQ.fakeImproveChips = aScores[improveBy].Score + 1;
                    // set fake value
                    aScores[pos.Value - 1].Score = IQ.fakeImproveChips;
                }
            }

            int? oldPosition = GetOwnPositionOnList(cityScores);
            if(aUseLastWeek)
            {
                cityScores = aScores.OrderByDescending(x => x.lastRoundScore).ToList();
            }
            else
            {
                cityScores = aScores.OrderByDescending(x => x.Score).ToList();
            }
            int? newPosition = GetOwnPositionOnList(cityScores);
            if(oldPosition != newPosition && OwnPositionChangedEvent != null)
            {
                OwnPositionChangedEvent(ScoreType.CITY, oldPosition, newPosition);
            }
            if(ChangedEvent != null)
            {
                ChangedEvent(ScoreType.CITY);
            }
        }

        public void SetCountryScores(IList<Player> aScores, bool aUseLastWeek)
        {
            if(IQ.FakeRule == IQFront.FakeRules.IMPROVE_COUNTRY){
                int? pos = GetOwnPositionOnList(aScores);
                if(pos.HasValue){
                    // get fake improvement value
                    int ownIndex = Mathf.Max(0, pos.Value - 1);
                    int improveBy = Mathf.Max(0, ownIndex - IQ.fakeImproveBy);
                    IQ.fakeImproveChips = aScores[improveBy].Score + 1;
                    // set fake value
                    aScores[ownIndex].Score = IQ.fakeImproveChips;
                }
            }

            int? oldPosition = GetOwnPositionOnList(countryScores);
            if(aUseLastWeek)
            {
                countryScores = aScores.OrderByDescending(x => x.lastRoundScore).ToList();
            }
            else
            {
                countryScores = aScores.OrderByDescending(x => x.Score).ToList();
            }
            int? newPosition = GetOwnPositionOnList(countryScores);
            if(oldPosition != newPosition && OwnPositionChangedEvent != null)
            {
                OwnPositionChangedEvent(ScoreType.COUNTRY, oldPosition, newPosition);
            }
            if(ChangedEvent != null)
            {
                ChangedEvent(ScoreType.COUNTRY);
            }
        }

        public void SetWorldScores(IList<Player> aScores, bool aUseLastWeek)
        {
            if(IQ.FakeRule == IQFront.FakeRules.IMPROVE_WORLD){
                int? pos = GetOwnPositionOnList(aScores);
                if(pos.HasValue){
                    // get fake improvement value
                    int improveBy = Mathf.Max(0, pos.Value - 1 - IQ.fakeImproveBy);
                    IQ.fakeImproveChips = aScores[improveBy].Score + 1;
                    // set fake value
                    aScores[pos.Value - 1].Score = IQ.fakeImproveChips;
                }
            }
            int? oldPosition = GetOwnPositionOnList(worldScores);
            if(aUseLastWeek)
            {
                worldScores = aScores.OrderByDescending(x => x.lastRoundScore).ToList();
            }
            else
            {
                worldScores = aScores.OrderByDescending(x => x.Score).ToList();
            }
            int? newPosition = GetOwnPositionOnList(worldScores);
            if(oldPosition != newPosition && OwnPositionChangedEvent != null)
            {
                OwnPositionChangedEvent(ScoreType.WORLD, oldPosition, newPosition);
            }
            if(ChangedEvent != null)
            {
                ChangedEvent(ScoreType.WORLD);
            }
        }

        /// <summary>
        /// Hall-of-fame setters sort by the per-scope first-position count and raise no position
        /// event.
        /// </summary>
        public void SetCityHOFScores(IList<Player> aScores)
        {
            cityHOFScores = aScores.OrderByDescending(x => x.firstPositionCount_city).ToList();

            if(ChangedEvent != null)
            {
                ChangedEvent(ScoreType.CITYHOF);
            }
        }

        public void SetCountryHOFScores(IList<Player> aScores)
        {
            countryHOFScores = aScores.OrderByDescending(x => x.firstPositionCount_country).ToList();

            if (ChangedEvent != null)
            {
                ChangedEvent(ScoreType.COUNTRYHOF);
            }
        }

        public void SetWorldHOFScores(IList<Player> aScores)
        {
            worldHOFScores = aScores.OrderByDescending(x => x.firstPositionCount_world).ToList();

            if(ChangedEvent != null)
            {
                ChangedEvent(ScoreType.WORLDHOF);
            }
        }

        /// <summary>
        /// Scans from the end, so when the local id appears more than once the last match wins.
        /// Returns i + 1, or null when there is no own user, the list is null or the id is absent.
        /// </summary>
        private int? GetOwnPositionOnList(IList<Player> aScores)
        {
            int? ownPosition = null;
            Player ownPlayer = IQ.playersModel.GetOwnUser();

            if(ownPlayer != null && aScores != null)
            {
                for(int i = aScores.Count - 1; i >= 0; i --)
                {
                    if(aScores[i].id == ownPlayer.id)
                    {
                        ownPosition = i + 1;
                        break;
                    }
                }
            }

            return ownPosition;
        }

        public enum RoyalStatus
        {
            None,
            King,
            Queen
        }

        /// <summary>
        /// The king match is checked first, and both matches compare the found Player to aPlayer
        /// with ==.
        /// </summary>
        public RoyalStatus GetRoyalStatus(Player aPlayer, IList<Player> aList)
        {
            Player king;
            Player queen;
            GetKingAndQueen(aList, out king, out queen);

            if(king != null && king == aPlayer)
            {
                return RoyalStatus.King;
            }

            if(queen != null && queen == aPlayer)
            {
                return RoyalStatus.Queen;
            }

            return RoyalStatus.None;
        }

        /// <summary>
        /// Checks city, then country, then world, and the first non-None result wins. A player who
        /// is queen in the city list and king in the world list is therefore reported as Queen.
        /// </summary>
        public RoyalStatus GetRoyalStatus(Player aPlayer){
            RoyalStatus status = GetRoyalStatus(aPlayer, cityScores);
            if(status != RoyalStatus.None){
                return status;
            }

            status = GetRoyalStatus(aPlayer, countryScores);
            if(status != RoyalStatus.None){
                return status;
            }

            status = GetRoyalStatus(aPlayer, worldScores);
            if(status != RoyalStatus.None){
                return status;
            }

            return RoyalStatus.None;
        }

        public bool IsKingOrQueen(Player aPlayer)
        {
            return GetRoyalStatus(aPlayer) != RoyalStatus.None;
        }

        public bool IsKingOrQueen(Player aPlayer, IList<Player> aList)
        {
            return GetRoyalStatus(aPlayer, aList) != RoyalStatus.None;
        }

        /// <summary>
        /// Always returns two entries, king then queen, and either may be null.
        /// </summary>
        public IList<Player> GetKingAndQueen(IList<Player> aList)
        {
            Player king;
            Player queen;
            GetKingAndQueen(aList, out king, out queen);
            return new List<Player>(){king, queen};
        }

        /// <summary>
        /// Takes the first "male" and first "female" in list order; the stored lists are sorted
        /// descending, so these are the top-ranked of each. Other gender values are skipped, and
        /// the loop stops once both are found. A null list throws at aList.Count.
        /// </summary>
        public void GetKingAndQueen(IList<Player> aList, out Player king, out Player queen)
        {
            king = null;
            queen = null;

            for(int i = 0; i < aList.Count; i ++)
            {
                Player player = aList[i];
                if(player.gender == "male" && king == null)
                {
                    king = player;
                }
                else if(player.gender == "female" && queen == null)
                {
                    queen = player;
                }

                if(king != null && queen != null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Keeps the highest value seen; a lower or equal score is ignored.
        /// </summary>
        public void SetBestScoreThisWeek(int aScore)
        {
            if(aScore > bestScoreThisWeek)
            {
                bestScoreThisWeek = aScore;
            }
        }

		/// <summary>
		/// Clears the lists in place, so lists already returned by zero-limit getters are emptied
		/// too. No events fire.
		/// </summary>
		public override void Reset(){
            previousTeamscore = 0;
            bestScoreThisWeek = 0;
			if(friendScores != null)
                friendScores.Clear();
            if(inactiveFriendScores != null)
                inactiveFriendScores.Clear();
            if(cityScores != null)
                cityScores.Clear();
            if(countryScores != null)
                countryScores.Clear();
            if(worldScores != null)
                worldScores.Clear();
            if(cityHOFScores != null)
                cityHOFScores.Clear();
            if(countryHOFScores != null)
                countryHOFScores.Clear();
            if(worldHOFScores != null)
                worldHOFScores.Clear();
		}
	}
}
