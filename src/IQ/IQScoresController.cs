/*
 * Routes each section of a leaderboard response into a score model. First every listed user is
 * added to the players model. Then the section's type chooses which board to fill, in the current
 * or the previous-round score model.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IQ
{
    public class IQScoresController : ServerController
    {
        public IQScoresController(IQFront aIQ) : base(aIQ) { }

        public override void DataReceived(Data aData)
        {
            IQ.JSON.IQScoresResponse scoresResponse = aData as IQ.JSON.IQScoresResponse;

            foreach (IQ.JSON.IQScoresResponse.ScoreInfo scoreData in scoresResponse.list)
            {
                IList<Player> players = new List<Player>();

                foreach (var userData in scoreData.list)
                {
                    // Players are registered even when the section type turns out to be unknown
                    // and its scores are dropped.
                    Player player = IQ.playersModel.AddPlayer(userData, scoreData.previous, PlayersModel.DataType.IQUser);

                    players.Add(player);
                }

                var scoreModel = IQ.scoreModel;
                // Sections flagged as previous go to a separate model, so last round's boards do
                // not overwrite the current ones.
                if (scoreData.previous)
                {
                    scoreModel = IQ.previousScoreModel;
                }

                switch (scoreData.type)
                {
                    case "friends":
                        scoreModel.SetFriendScores(players, scoreData.previous);
                        break;
                    case "city":
                        scoreModel.SetCityScores(players, scoreData.previous);
                        break;
                    case "country":
                        scoreModel.SetCountryScores(players, scoreData.previous);
                        break;
                    case "world":
                        scoreModel.SetWorldScores(players, scoreData.previous);
                        break;
                    // Hall-of-fame setters take no previous flag, unlike the regular boards.
                    case "city_hall_of_fame":
                        scoreModel.SetCityHOFScores(players);
                        break;
                    case "country_hall_of_fame":
                        scoreModel.SetCountryHOFScores(players);
                        break;
                    case "world_hall_of_fame":
                        scoreModel.SetWorldHOFScores(players);
                        break;
                    default:
                        Debug.LogWarning("Don't know what to do with " + scoreData.type + " type of scores");
                        break;
                }
            }
        }
    }
}
