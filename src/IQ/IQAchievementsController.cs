/*
 * Handles the achievements reply by casting the data to IQAchievementsResponse and passing its
 * list to the achievements model; this controller sends no request of its own.
 */
using UnityEngine;

using IQ.JSON;

namespace IQ
{
    public class IQAchievementsController : ServerController
    {
        public IQAchievementsController( IQFront aIQ ) : base( aIQ )
        {
        }

        public override void DataReceived( Data aData )
        {
            IQAchievementsResponse lResponse = (IQAchievementsResponse)aData;
            IQ.achievementsModel.SetAchievements( lResponse.list );
        }

    }

}
