/*
 * Submits a score for the current round. It sends the request directly when online and
 * authenticated, and queues it through the request manager otherwise. Responses to score calls are
 * ignored here.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    public class IQScoreController : ServerController
    {
        public IQScoreController(IQFront aIQ) : base(aIQ) { }

        public override void DataReceived(Data aData)
        {
        }

        /// <summary>
        /// The defaults are level 1, an empty end reason, no products and a duration of 0; aInclude
        /// adds extra messages to the same HTTP call.
        /// </summary>
        public void SubmitScore(int aScore, int aLevel = 1, string aEndReason = "", List<ScoreProductInfo> aProductsUsed = null, int aDuration = 0,
            IList<IQSingleMessage> aInclude = null)
        {
            IQScoreRequest scoreData = new IQScoreRequest();
            scoreData.score = aScore;
            scoreData.level = aLevel;
            scoreData.duration = aDuration;
            scoreData.end_reason = aEndReason;
            // Ties the score to the round id held by the authentication model.
            scoreData.round_id = IQ.authenticationModel.RoundID;

            // Products are set only when the caller supplies them; otherwise the request keeps its
            // own default.
            if (aProductsUsed != null)
            {
                scoreData.products = aProductsUsed;
            }

            IQSingleMessageHTTPRequest request = new IQSingleMessageHTTPRequest("score", scoreData)
            {
                include = aInclude
            };

            if (IQ.server.IsOnline && IQ.authenticationModel.Authenticated)
            {
                IQ.MakeRequest(request);
            }
            else
            {
                IQ.requestManager.AddToQueue(request);
            }
        }
    }
}
