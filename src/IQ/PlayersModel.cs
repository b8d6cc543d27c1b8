/*
 * Caches Player objects keyed by user id in two separate dictionaries, one for the current round
 * and one for the previous round. It also keeps a friends dictionary, the own user, the own
 * messages, the raw buddy list, incoming and outgoing buddy requests, and lists of invited user
 * ids. Response objects enter through SetUser, AddPlayer, SetBuddyList, AddBuddy and
 * SetBuddyRequests. AddPlayer either refreshes an existing Player through SetData or builds one in
 * CreatePlayer, which must store the Player before SetData runs because SetData looks it up by id.
 * Listeners hear of changes through ChangedEvent, which carries a KeyType, and through the two
 * buddy events, and Reset empties the cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IQ.JSON;
using UnityEngine;

namespace IQ
{
    public class PlayersModel : Model
    {
        /// <summary>
        /// Tells ChangedEvent listeners which part of the model changed. otherPlayer is raised for
        /// a player that is not the own user, and SetScore raises it for any player.
        /// </summary>
        public enum KeyType
        {
            playersCurrent,
            playersPrevious,
            friends,
            ownUser,
            ownMessages,
            otherPlayer
        }


        /// <summary>
        /// Selects which fields SetData copies from an IQUserResponse. IQUser copies the most,
        /// BuddyUser adds the two friend flags, and IQUserCompact and MessagesUser copy smaller
        /// subsets. FBUser has the same underlying value as IQUser, so SetData's switch treats the
        /// two alike.
        /// </summary>
        public enum DataType
        {
            IQUser,
            IQUserCompact,
            BuddyUser,
            MessagesUser,
            FBUser = IQUser
        }

        public delegate void ChangedDelegate(KeyType changedKey);

        public event ChangedDelegate ChangedEvent;
        public event Action BuddiesUpdatedEvent;
        public event Action BuddyRequestsUpdatedEvent;

        /// <summary>
        /// A user id can sit in one, both or neither of the current and previous dictionaries, each
        /// with its own Player instance. The previous/aPrevious parameters throughout choose which
        /// dictionary is used.
        /// </summary>
        private IDictionary<int, Player> _playersCurrent;
        private IDictionary<int, Player> _playersPrevious;
        /// <summary>
        /// Both AddFriend overloads store only Players looked up in or added to _playersCurrent, so
        /// friends share those instances.
        /// </summary>
        private IDictionary<int, Player> _friends;

        /// <summary>
        /// Null until the first SetUser call after construction or Reset, and that call's Player
        /// becomes the own user.
        /// </summary>
        private Player _ownUser;


        private IList<IQMessagesResponse.Message> _ownMessages;
        /// <summary>
        /// Holds raw response objects, not Players. SetBuddyList stores the caller's list object
        /// itself here, so later AddBuddy and Reset calls modify that same list.
        /// </summary>
        private IList<IQUserResponse> _buddies;

        private List<Player> buddyRequestsFromOthersToMe;
        private List<Player> ownBuddyRequestsSentToOthers;

        /// <summary>
        /// AddSentFriendInvite keeps each id in this list at most once.
        /// </summary>
        private List<int> _sentBuddyInvites = new List<int>();

        public List<int> SentBuddyInvites
        {
            get { return _sentBuddyInvites; }
            private set { _sentBuddyInvites = value; }
        }

        /// <summary>
        /// Ids of users sent a game invite, kept free of duplicates by AddSentGameInvite.
        /// </summary>
        private List<int> _sentGameInvites = new List<int>();


        public PlayersModel(IQFront aIQ)
            : base(aIQ)
        {
            _playersCurrent = new Dictionary<int, Player>();
            _playersPrevious = new Dictionary<int, Player>();
            _friends = new Dictionary<int, Player>();
            _ownMessages = new List<IQMessagesResponse.Message>();
            _buddies = new List<IQUserResponse>();
            
            buddyRequestsFromOthersToMe = new List<Player>();
            ownBuddyRequestsSentToOthers = new List<Player>();
        }

        public IList<IQUserResponse> Buddies
        {
            get { return _buddies; }
        }

        public List<Player> BuddyRequests { get { return buddyRequestsFromOthersToMe; } }
        public List<Player> OwnBuddyRequestsSentToOthers { get { return ownBuddyRequestsSentToOthers; } }

        /// <summary>
        /// Assigning a whole new dictionary raises ChangedEvent. Adding entries through AddPlayer,
        /// CreatePlayer or AddFriend raises nothing here.
        /// </summary>
        public IDictionary<int, Player> playersCurrent
        {
            get { return _playersCurrent; }
            set
            {
                _playersCurrent = value;
                if (ChangedEvent != null)
                {
                    ChangedEvent(KeyType.playersCurrent);
                }
            }
        }

        public IDictionary<int, Player> playersPrevious
        {
            get { return _playersPrevious; }
            set
            {
                _playersPrevious = value;
                if (ChangedEvent != null)
                {
                    ChangedEvent(KeyType.playersPrevious);
                }
            }
        }

        public IDictionary<int, Player> friends
        {
            get { return _friends; }
            set
            {
                _friends = value;
                if (ChangedEvent != null)
                {
                    ChangedEvent(KeyType.friends);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown id, because TryGetValue leaves the out variable at its
        /// default.
        /// </summary>
        public Player GetPlayer(int aUserID, bool previous = false)
        {
            Player player;
            if (previous)
            {
                playersPrevious.TryGetValue(aUserID, out player);
            }
            else
            {
                playersCurrent.TryGetValue(aUserID, out player);
            }
            
            return player;
        }

        public void EmptyCache()
        {
        }


        public void SetForeignPlayer(object aData)
        {
        }

        public IList<Player> GetForeignPlayers()
        {
            return null;
        }

        public Player GetPlayerByForeignID(string aID)
        {
            return null;
        }

        public Player GetOwnUser()
        {
            return _ownUser;
        }

        /// <summary>
        /// Ownership is decided by order alone: whichever user arrives first after construction or
        /// Reset becomes _ownUser, so the own user's data must come in the first SetUser call. A
        /// later refresh of the same id in the same dictionary returns the same instance from
        /// AddPlayer and raises ownUser. The same id passed with aPrevious true yields a different
        /// Player, so that call raises otherPlayer.
        /// </summary>
        public Player SetUser(IQUserResponse aIQUser, bool aPrevious, DataType aDataType)
        {
            NDF.Debug.LogFormat(NDF.Debug.cat.Data, "Setting user data (id: {0}, type: {1})", aIQUser.id, Enum.GetName(typeof(DataType), aDataType));
            Player player = AddPlayer(aIQUser, aPrevious, aDataType);

            if (_ownUser == null)
            {
                NDF.Debug.LogFormat(NDF.Debug.cat.Data, "We have not set our own user. Assuming we just got our own user data. Setting own user (user: {0}).", player);

                _ownUser = player;
            }
            else
            {
                NDF.Debug.Log(NDF.Debug.cat.Data, "Setting other user data.");
            }

            if (ChangedEvent != null)
            {
                if (player == _ownUser)
                {
                    ChangedEvent(KeyType.ownUser);
                }
                else
                {
                    ChangedEvent(KeyType.otherPlayer);
                }
            }

            return player;
        }

        /// <summary>
        /// Clearing before the reassignment empties the old list object, so a caller still holding
        /// the list from GetOwnMessages sees it emptied. Afterwards the model keeps the caller's
        /// list itself, and RemoveOwnMessage and Reset change that list.
        /// </summary>
        public void SetOwnMessages(IList<IQMessagesResponse.Message> aOwnMessages)
        {
            _ownMessages.Clear();
            _ownMessages = aOwnMessages;

            if (ChangedEvent != null)
            {
                ChangedEvent(KeyType.ownMessages);
            }
        }

        public IList<IQMessagesResponse.Message> GetOwnMessages()
        {
            return _ownMessages;
        }

        // Return true if message removed, false if not found.
        public bool RemoveOwnMessage(int aMessageID)
        {
            // Removes only the first message with a matching message_id and raises no
            // ChangedEvent.
            for (var messageIndex = 0; messageIndex < _ownMessages.Count; messageIndex++)
            {
                if (aMessageID == _ownMessages[messageIndex].message_id)
                {
                    _ownMessages.RemoveAt(messageIndex);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The user must already be in the current-round dictionary; otherwise this throws instead
        /// of creating the player. Assigning through the indexer makes adding the same id twice
        /// harmless.
        /// </summary>
        public Player AddFriend(int aUserID)
        {
            Player player = GetPlayer(aUserID);
            if (player == null)
            {
                throw new Exception("Could not add friend");
            }

            _friends[aUserID] = player;

            return player;
        }

        /// <summary>
        /// Unlike the int overload, this creates a missing player from full IQUser data. An
        /// existing current-round player is stored as it is, without copying aIQUser into it.
        /// </summary>
        public Player AddFriend(IQUserResponse aIQUser)
        {
            Player player = GetPlayer(aIQUser.id);

            if (player == null)
            {
                player = AddPlayer(aIQUser, false, DataType.IQUser);
            }

            _friends[aIQUser.id] = player;

            return player;
        }

        /// <summary>
        /// Returns null when the id is not in _friends.
        /// </summary>
        public Player GetFriendByID(int aUserID)
        {
            Player friend = null;
            _friends.TryGetValue(aUserID, out friend);
            return friend;
        }

        // OLD
        public bool OldIsIQFriend(int aUserID)
        {
            // Reads the iqFriend flag of the Player in _friends, which only BuddyUser data sets in
            // SetData. IsIQFriend reads the _buddies responses instead. An unknown id gives false.
            Player friend = null;
            _friends.TryGetValue(aUserID, out friend);

            if (friend == null)
            {
                return false;
            }
            
            return friend.iqFriend;
        }

        // OLD
        public bool OldIsGameFriend(int aUserID)
        {
            // Same lookup as OldIsIQFriend, but it reads the gameFriend flag.
            Player friend = null;
            _friends.TryGetValue(aUserID, out friend);
            if (friend == null)
            {
                return false;
            }

            return friend.gameFriend;
        }

        /// <summary>
        /// An existing Player under this id in the chosen dictionary is reused and overwritten, so
        /// references held elsewhere (friends, buddy requests, _ownUser) see the new data.
        /// CreatePlayer adds a new one only when none exists.
        /// </summary>
        public Player AddPlayer(IQUserResponse aIQUser, bool aPrevious, DataType aDataType)
        {
            Player existingPlayer = GetPlayer(aIQUser.id, aPrevious);
            if (existingPlayer != null)
            {
                SetData(existingPlayer, aIQUser, aPrevious, aDataType);
                return existingPlayer;
            }

            return CreatePlayer(aIQUser, aPrevious, aDataType);
        }

        public void SetScore(int aPlayerId, long aScore, bool aPrevious = false)
        {
            // An unknown id is logged as a warning and changes nothing. For a known id,
            // otherPlayer is raised even when the player is the own user.
            Player player = GetPlayer(aPlayerId, aPrevious);
            if (player == null)
            {
                NDF.Debug.LogWarningFormat(NDF.Debug.cat.Data, "Could not find player (id: {0}, score: {1}, previous: {2})", aPlayerId, aScore, aPrevious);
                return;
            }

            player.Score = aScore;

            if (ChangedEvent != null)
            {
                ChangedEvent(KeyType.otherPlayer);
            }
        }

        /// <summary>
        /// Writes to the Player stored under aPlayer.id in the chosen dictionary, which is not
        /// necessarily the aPlayer object passed in. If no such entry exists, it logs and returns
        /// without changes, so CreatePlayer inserts the player before calling this.
        /// </summary>
        public void SetData(Player aPlayer, IQUserResponse aIQUser, bool aPrevious = false, DataType aDataType = DataType.IQUser)
        {
            if (aIQUser == null)
            {
                NDF.Debug.LogWarningFormat(NDF.Debug.cat.Error, "Got invalid IQ User reference. Ignoring data for '{0}'.", aPlayer);
                return;
            }

            Player player;
            if (aPrevious)
            {
                if (!playersPrevious.ContainsKey(aPlayer.id))
                {
                    NDF.Debug.LogWarning(NDF.Debug.cat.Error, "Player has not been initialized for previous round with AddPlayer(). Skipping.");
                    return;
                }
                player = playersPrevious[aPlayer.id];
            }
            else
            {
                if (!playersCurrent.ContainsKey(aPlayer.id))
                {
                    NDF.Debug.LogWarning(NDF.Debug.cat.Error, "Player has not been initialized for current round with AddPlayer(). Skipping.");
                    return;
                }
                player = playersCurrent[aPlayer.id];
            }

            // Achievements are rebuilt from scratch only for IQUser data, so other data types
            // leave a player's earlier achievements in place. A null achievements field yields an
            // empty list, not null.
            if (aDataType == DataType.IQUser)
            {
                IList<Achievement> achievements = new List<Achievement>();
                if (aIQUser.achievements != null)
                {
                    foreach (IQUserResponse.AchievementInfo achievementInfo in aIQUser.achievements)
                    {
                        Achievement achievement = IQ.achievementsModel.GetAchievement(achievementInfo.id);
                        achievements.Add(achievement);
                    }
                }

                player.achievements = achievements;
            }

            switch (aDataType)
            {
                case DataType.IQUser:
                    player.age = aIQUser.age;
                    player.agegroup = aIQUser.age_segment;
                    player.cityRank = aIQUser.city_rank;

                    // city is filled only while it is still null, so the first value received
                    // sticks even when later data carries a different city. The same guard appears
                    // in every branch.
                    if (player.city == null)
                    {
                        player.city = aIQUser.city;
                    }
                    player.countryid = aIQUser.country;
                    player.countryrank = aIQUser.country_rank;
                    player.created = aIQUser.created;
                    // An empty or null email in full IQUser data keeps the stored one, while the
                    // IQUserCompact and BuddyUser branches overwrite email unconditionally.
                    if (!String.IsNullOrEmpty(aIQUser.email))
                    {
                        player.email = aIQUser.email;
                    }
                    player.firstName = aIQUser.first_name;
                    player.foreignID = aIQUser.foreign_id;
                    player.picture = aIQUser.picture;
                    player.high_resolution_picture = aIQUser.high_resolution_picture;
                    player.gender = aIQUser.gender;
                    player.alltimescore = aIQUser.highscore;
                    player.id = aIQUser.id;
                    player.lastName = aIQUser.last_name;
                    player.lastPurchase = aIQUser.last_purchase;
                    player.lastRoundCountryRank = aIQUser.last_round_country_rank;
                    player.lastRoundScore = aIQUser.last_round_score;
                    player.lastRoundWorldRank = aIQUser.last_round_world_rank;
                    player.lastseen = aIQUser.last_seen;
                    player.consecutive_days = aIQUser.consecutive_days;
                    player.level = aIQUser.level;

                    player.mixpanel = aIQUser.mixpanel;

                    player.lastRoundCityRank = aIQUser.previous_city_rank;
                    player.worldrank = aIQUser.world_rank;
                    player.Score = aIQUser.score;
                    // Here first-position counts can only rise. With a stored 3 and an incoming 2
                    // the player keeps 3; with an incoming 5 it becomes 5.
                    if (aIQUser.first_position_count_city > player.firstPositionCount_city) player.firstPositionCount_city = aIQUser.first_position_count_city;
                    if (aIQUser.first_position_count_country > player.firstPositionCount_country) player.firstPositionCount_country = aIQUser.first_position_count_country;
                    if (aIQUser.first_position_count_world > player.firstPositionCount_world) player.firstPositionCount_world = aIQUser.first_position_count_world;
                    break;
                // Compact data skips age, country id, gender, level, high score, last-round fields
                // and first-position counts, so those keep whatever an earlier IQUser or BuddyUser
                // update stored.
                case DataType.IQUserCompact:
                    player.cityRank = aIQUser.city_rank;
                    if (player.city == null)
                    {
                        player.city = aIQUser.city;
                    }
                    player.countryrank = aIQUser.country_rank;
                    player.created = aIQUser.created;
                    player.email = aIQUser.email;
                    player.firstName = aIQUser.first_name;
                    player.picture = aIQUser.picture;
                    player.foreignID = aIQUser.foreign_id;
                    player.id = aIQUser.id;
                    player.lastName = aIQUser.last_name;
                    player.lastPurchase = aIQUser.last_purchase;
                    player.lastseen = aIQUser.last_seen;
                    player.worldrank = aIQUser.world_rank;
                    player.Score = aIQUser.score;
                    break;
                // Copies the same fields as IQUser except consecutive_days and achievements, plus
                // the iqFriend and gameFriend flags, which no other branch sets.
                case DataType.BuddyUser:
                    player.age = aIQUser.age;
                    player.agegroup = aIQUser.age_segment;
                    player.cityRank = aIQUser.city_rank;
                    if (player.city == null)
                    {
                        player.city = aIQUser.city;
                    }
                    player.countryid = aIQUser.country;
                    player.countryrank = aIQUser.country_rank;
                    player.created = aIQUser.created;
                    player.email = aIQUser.email;
                    player.firstName = aIQUser.first_name;
                    player.picture = aIQUser.picture;
                    player.high_resolution_picture = aIQUser.high_resolution_picture;
                    player.foreignID = aIQUser.foreign_id;
                    player.gender = aIQUser.gender;
                    player.alltimescore = aIQUser.highscore;
                    player.id = aIQUser.id;
                    player.lastName = aIQUser.last_name;
                    player.lastPurchase = aIQUser.last_purchase;
                    player.lastRoundCountryRank = aIQUser.last_round_country_rank;
                    player.lastRoundScore = aIQUser.last_round_score;
                    player.lastRoundWorldRank = aIQUser.last_round_world_rank;
                    player.lastseen = aIQUser.last_seen;
                    player.level = aIQUser.level;
                    player.mixpanel = aIQUser.mixpanel;
                    player.lastRoundCityRank = aIQUser.previous_city_rank;
                    player.worldrank = aIQUser.world_rank;
                    player.Score = aIQUser.score;
                    if (aIQUser.first_position_count_city > player.firstPositionCount_city) player.firstPositionCount_city = aIQUser.first_position_count_city;
                    if (aIQUser.first_position_count_country > player.firstPositionCount_country) player.firstPositionCount_country = aIQUser.first_position_count_country;
                    if (aIQUser.first_position_count_world > player.firstPositionCount_world) player.firstPositionCount_world = aIQUser.first_position_count_world;
                    player.iqFriend = aIQUser.iq_friend;
                    player.gameFriend = aIQUser.game_friend;
                    break;
                // The smallest subset: names, picture, foreign id, ranks, city, last seen and
                // score. SetBuddyRequestsFromOthersToMe uses it to create unknown request senders.
                case DataType.MessagesUser:
                    player.cityRank = aIQUser.city_rank;

                    if (player.city == null)
                    {
                        player.city = aIQUser.city;
                    }
                    player.countryrank = aIQUser.country_rank;
                    player.firstName = aIQUser.first_name;
                    player.picture = aIQUser.picture;
                    player.foreignID = aIQUser.foreign_id;
                    player.id = aIQUser.id;
                    player.lastName = aIQUser.last_name;
                    player.lastseen = aIQUser.last_seen;
                    player.worldrank = aIQUser.world_rank;                    
                    player.Score = aIQUser.score;            
                    break;
            }            
        }

        private Player CreatePlayer(IQUserResponse aIQUser, bool aPrevious = false, DataType aDataType = DataType.IQUser)
        {
            // The new Player must be in its dictionary before SetData runs, because SetData
            // fetches it from there by id. If the order were reversed, the data would be skipped
            // with a warning.
            Player newPlayer = new Player(aIQUser.id);

            if (aPrevious)
            {
                playersPrevious[newPlayer.id] = newPlayer;
            }
            else
            {
                playersCurrent[newPlayer.id] = newPlayer;
            }

            SetData(newPlayer, aIQUser, aPrevious, aDataType);
            return newPlayer;
        }

        public void SetBuddyList(IList<IQUserResponse> aBuddies)
        {
            // A null list counts as empty, which still replaces _buddies and raises
            // BuddiesUpdatedEvent.
            if (aBuddies == null)
            {
                Debug.LogWarning("Received null for buddies. Assuming empty list.");
                aBuddies = new List<IQUserResponse>();
            }

            // Every listed buddy ends up in _friends through AddFriend, but a player already known
            // is not refreshed with buddy fields, so its friend flags stay as they were. Ids
            // missing from the new list leave _buddies but stay in _friends.
            foreach (IQUserResponse buddy in aBuddies)
            {
                // Check if buddy exists. If so, grab it and later update it, if not, add new buddy.
                Player player = IQ.playersModel.GetPlayer(buddy.id);
                if (player == null)
                {
                    // New buddies are created as BuddyUser, which also sets the friend flags.
                    player = IQ.playersModel.AddPlayer(buddy, false, PlayersModel.DataType.BuddyUser);
                }

                // Also buddies are friends            
                AddFriend(buddy);
            }

            _buddies = aBuddies;

            if (BuddiesUpdatedEvent != null)
            {
                BuddiesUpdatedEvent();
            }
        }

        /// <summary>
        /// Appends to the current buddy list rather than replacing it, and touches only _buddies:
        /// no Player is created and _friends is unchanged.
        /// </summary>
        public void AddBuddy(IList<IQBuddyListFullResponse.IQBuddyUserResponse> aBuddies)
        {
            if (aBuddies == null)
            {
                Debug.LogWarning("Received null addition for buddy list. Assuming empty list.");
                aBuddies = new List<IQBuddyListFullResponse.IQBuddyUserResponse>();
            }

            foreach (var buddy in aBuddies)
            {
                var buddyUser = buddy; // For closure!

                // The check runs against the growing list, so an id repeated inside aBuddies is
                // also added only once.
                if (_buddies.Any(b => b.id == buddyUser.id)) // Check if buddy is a duplicate. Can happen when buddy was available in cache. 
                {
                    Debug.LogWarningFormat("Buddy '{0} {1}' already on buddy list. Not adding twice.", buddyUser.first_name, buddyUser.last_name);
                    continue;
                }

                _buddies.Add(buddyUser);
            }

            if (BuddiesUpdatedEvent != null)
            {
                BuddiesUpdatedEvent();
            }
        }

        /// <summary>
        /// Fills incoming requests first and outgoing requests second, then raises one event for
        /// both, so listeners see both lists already updated.
        /// </summary>
        public void SetBuddyRequests(IList<IQUserResponse> buddyRequestSenders, IList<IQUserResponse> buddyRequestReceivers)
        {
            SetBuddyRequestsFromOthersToMe(buddyRequestSenders);
            SetOwnBuddyRequestsSentToOthers(buddyRequestReceivers);

            if (BuddyRequestsUpdatedEvent != null)
            {
                BuddyRequestsUpdatedEvent();
            }
        }

        private void SetBuddyRequestsFromOthersToMe(IList<IQUserResponse> aBuddyRequests)
        {
            if (aBuddyRequests == null)
            {
                NDF.Debug.LogWarning(NDF.Debug.cat.Social, "Received null for buddy requests (sent to me by others). Assuming empty list.");
                aBuddyRequests = new List<IQUserResponse>();
            }

            // Rebuilds the list on every call. Unknown senders are created from MessagesUser data,
            // and known current-round players are reused without any update, so the list holds the
            // same instances as _playersCurrent.
            buddyRequestsFromOthersToMe.Clear();            

            foreach (IQUserResponse senderOfBuddyRequestSentToMe in aBuddyRequests)
            {
                // Check if player exists. If so, grab it. If not, add new player.
                Player player = IQ.playersModel.GetPlayer(senderOfBuddyRequestSentToMe.id);
                if (player == null)
                {
                    player = IQ.playersModel.AddPlayer(senderOfBuddyRequestSentToMe, false, PlayersModel.DataType.MessagesUser);                                                                                                                        
                }

                buddyRequestsFromOthersToMe.Add(player);
            }
        }

        private void SetOwnBuddyRequestsSentToOthers(IList<IQUserResponse> aBuddyRequests)
        {
            if (aBuddyRequests == null)
            {
                NDF.Debug.LogWarning(NDF.Debug.cat.Social, "Received null for buddy requests (sent to others). Assuming empty list.");
                aBuddyRequests = new List<IQUserResponse>();
            }

            // Same rebuild as for incoming requests, but unknown receivers are created from
            // BuddyUser data, which includes the friend flags.
            ownBuddyRequestsSentToOthers.Clear();

            foreach (IQUserResponse requestReceiver in aBuddyRequests)
            {
                Player player = IQ.playersModel.GetPlayer(requestReceiver.id);
                if (player == null)
                {
                    player = IQ.playersModel.AddPlayer(requestReceiver, false, PlayersModel.DataType.BuddyUser);                    
                }

                ownBuddyRequestsSentToOthers.Add(player);
            }
        }

        /// <summary>
        /// Searches only incoming requests and returns the first match, or null.
        /// </summary>
        public Player GetBuddyRequestByID(int aUserID)
        {
            for (int i = 0; i < buddyRequestsFromOthersToMe.Count; i++)
            {
                if (aUserID == buddyRequestsFromOthersToMe[i].id)
                {
                    return buddyRequestsFromOthersToMe[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Linear scan returning the first entry with this id, or null.
        /// </summary>
        public IQUserResponse GetBuddyByID(int aUserID)
        {
            for (int buddyIndex = 0; buddyIndex < _buddies.Count; buddyIndex++)
            {
                if (aUserID == _buddies[buddyIndex].id)
                {
                    return _buddies[buddyIndex];
                }
            }

            return null;
        }

        /// <summary>
        /// Keeps only entries whose game_friend flag is set, while GetAllFriends does the same for
        /// iq_friend. Both return new lists, so changing the result leaves _buddies untouched.
        /// </summary>
        public List<IQUserResponse> GetAllBuddies()
        {
            List<IQUserResponse> buddyList = new List<IQUserResponse>();

            for (int buddyIndex = 0; buddyIndex < _buddies.Count; buddyIndex++)
            {
                if (_buddies[buddyIndex].game_friend)
                    buddyList.Add(_buddies[buddyIndex]);
            }

            return buddyList;
        }

        public List<IQUserResponse> GetAllFriends()
        {
            List<IQUserResponse> friendsList = new List<IQUserResponse>();

            for (int buddyIndex = 0; buddyIndex < _buddies.Count; buddyIndex++)
            {
                if (_buddies[buddyIndex].iq_friend)
                    friendsList.Add(_buddies[buddyIndex]);
            }

            return friendsList;
        }

        public bool IsFriend(int aUserID)
        {
            // IsIQFriend is true only for an id present in _buddies, which already makes
            // IsGameFriend true, so the result equals IsGameFriend's.
            if (IsGameFriend(aUserID) || IsIQFriend(aUserID))
            {
                return true;
            }

            return false;
        }

        public bool IsGameFriend(int aUserID)
        {
            // Counts any entry in _buddies with this id, whatever its game_friend flag.
            return GetBuddyByID(aUserID) != null;
        }

        public bool IsIQFriend(int aUserID)
        {
            // Checks every entry with the id, so a duplicate id that has iq_friend set still
            // counts.
            for (int buddyIndex = 0; buddyIndex < _buddies.Count; buddyIndex++)
            {
                if (_buddies[buddyIndex].id == aUserID && _buddies[buddyIndex].iq_friend == true)
                {
                    return true;
                }
            }

            return false;
        }

        public void AddSentFriendInvite(int aUserID)
        {
            bool alreadySent = false;

            // The scan runs to the end without stopping at a match, but the result is the same: an
            // id already present is not added again.
            for (int buddyIndex = 0; buddyIndex < _sentBuddyInvites.Count; buddyIndex++)
            {
                if (aUserID == _sentBuddyInvites[buddyIndex])
                {
                    alreadySent = true;
                }
            }

            if (!alreadySent)
            {
                _sentBuddyInvites.Add(aUserID);
            }
        }

        public void RemoveSentFriendInvite(int aUserID)
        {
            // Iterates backwards so RemoveAt does not shift entries the loop has yet to visit, and
            // every copy of the id is removed.
            for (int buddyIndex = (_sentBuddyInvites.Count - 1); buddyIndex >= 0; buddyIndex--)
            {
                if (aUserID == _sentBuddyInvites[buddyIndex])
                {
                    _sentBuddyInvites.RemoveAt(buddyIndex);
                }
            }
        }

        public bool IsFriendInvited(int aUserID)
        {
            bool foundInvite = false;

            // Stops at the first match; an empty list gives false.
            for (int buddyIndex = 0; buddyIndex < _sentBuddyInvites.Count; buddyIndex++)
            {
                if (aUserID == _sentBuddyInvites[buddyIndex])
                {
                    foundInvite = true;
                    break;
                }
            }

            return foundInvite;
        }

        public void AddSentGameInvite(int aUserID)
        {
            bool alreadySent = false;

            // Same duplicate guard as AddSentFriendInvite, applied to the game invite list.
            for (int buddyIndex = 0; buddyIndex < _sentGameInvites.Count; buddyIndex++)
            {
                if (aUserID == _sentGameInvites[buddyIndex])
                {
                    alreadySent = true;
                }
            }

            if (!alreadySent)
            {
                _sentGameInvites.Add(aUserID);
            }
        }

        public void RemoveSentGameInvite(int aUserID)
        {
            for (int buddyIndex = 0; buddyIndex < _sentGameInvites.Count; buddyIndex++)
            {
                if (aUserID == _sentGameInvites[buddyIndex])
                {
                    _sentGameInvites.RemoveAt(buddyIndex);
                }
            }
        }

        public bool IsGameInvited(int aUserID)
        {
            // Returns true on the first matching id, and false for an empty list.
            for (int buddyIndex = 0; buddyIndex < _sentGameInvites.Count; buddyIndex++)
            {
                if (aUserID == _sentGameInvites[buddyIndex])
                {
                    return true;
                }
            }

            return false;
        }

        public override void Reset()
        {
            // After this, the next SetUser call sets the own user again.
            _ownUser = null;

            // Collections are cleared in place rather than replaced, so lists the model took from
            // callers, such as messages and buddies, are emptied for those callers too.
            if (_playersCurrent != null) _playersCurrent.Clear();
            if (_playersPrevious != null) _playersPrevious.Clear();
            if (_friends != null) _friends.Clear();
            if (_ownMessages != null) _ownMessages.Clear();
            if (_buddies != null) _buddies.Clear();
            
            if (buddyRequestsFromOthersToMe != null) buddyRequestsFromOthersToMe.Clear();
            if (ownBuddyRequestsSentToOthers != null) ownBuddyRequestsSentToOthers.Clear();
            if (SentBuddyInvites != null) SentBuddyInvites.Clear();

            // One notification per KeyType value, so every listener refreshes whatever part it
            // shows.
            if (ChangedEvent != null)
            {
                ChangedEvent(KeyType.friends);
                ChangedEvent(KeyType.otherPlayer);
                ChangedEvent(KeyType.ownMessages);
                ChangedEvent(KeyType.ownUser);
                ChangedEvent(KeyType.playersPrevious);
                ChangedEvent(KeyType.playersCurrent);
            }
        }
    }
}
