/*
 * Reads a stats response into peer average, per-gender top scores and the top player of each
 * gender. It then writes them to the previous-round or current stats model, depending on the
 * response flag.
 */
using System;
using UnityEngine;

namespace IQ
{
    public class IQStatsController : ServerController
    {
        public IQStatsController(IQFront aIQ) : base(aIQ) { }

        public override void DataReceived(Data aData)
        {
            JSON.IQStatsResponse statsResponse = aData as JSON.IQStatsResponse;
            Player male = null;
            Player female = null;

            // The gender scores stay 0, and the leaders stay null, for any gender with no leader
            // data.
            int peerAverageScore = statsResponse.peer_average_score;
            int maleScore = 0;
            int femaleScore = 0;

            foreach (var genderInfo in statsResponse.genders)
            {
                switch (genderInfo.gender)
                {
                    case "female":
                        if (genderInfo.leader == null || genderInfo.leader.Count < 1)
                        {
                            Debug.LogWarning("No info for current female leader");
                        }
                        else
                        {
                            // Only the first leader entry is used; it is looked up in the players
                            // model for the matching round first and added only when missing.
                            female = IQ.playersModel.GetPlayer(genderInfo.leader[0].id, statsResponse.previous);
                            femaleScore = genderInfo.score;

                            if (female == null)
                            {
                                female = IQ.playersModel.AddPlayer(genderInfo.leader[0], statsResponse.previous, PlayersModel.DataType.IQUser);
                            }
                        }
                        break;
                    case "male":
                        if (genderInfo.leader == null || genderInfo.leader.Count < 1)
                        {
                            Debug.LogWarning("No info for current male leader");
                        }
                        else
                        {
                            male = IQ.playersModel.GetPlayer(genderInfo.leader[0].id, statsResponse.previous);
                            maleScore = genderInfo.score;

                            if (male == null)
                            {
                                male = IQ.playersModel.AddPlayer(genderInfo.leader[0], statsResponse.previous, PlayersModel.DataType.IQUser);
                            }
                        }
                        break;
                    case "other":
                        // The "other" entries are skipped on purpose and produce no warning.
                        break;
                    default:
                        Debug.LogWarning("Could not handle genderInfo data");
                        break;
                }
            }

            if (statsResponse.previous)
            {
                IQ.previousStatsModel.SetStats(peerAverageScore, femaleScore, maleScore, female, male);
            }
            else
            {
                IQ.statsModel.SetStats(peerAverageScore, femaleScore, maleScore, female, male);
            }
        }
    }
}
