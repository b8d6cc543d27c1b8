using System;
using System.Collections.Generic;
using UnityEngine;

using IQ.JSON;

namespace IQ
{

    public class IQFeedController : ServerController
    {

        public IQFeedController(IQFront aIQ) : base( aIQ )
        {
        }

        /// <summary>
        /// Holds the one pending callback. It is cleared before it runs, so the callback may start
        /// a new request; a reply with nothing pending is logged and dropped.
        /// </summary>
        private Action<IQFeedResponse> _callback;

        public override void DataReceived(Data aData)
        {
            IQFeedResponse lResponse = (IQFeedResponse)aData;

            if (_callback == null)
            {
                Debug.LogWarning("Unexpected feed response");
                return;
            }

            Action<IQFeedResponse> callback = _callback;
            _callback = null;
            callback(lResponse);
        }

        public void RequestFeed(string aContext, List<int> aTo, Action<IQFeedResponse> aCallback)
        {
            if (_callback != null)
            {
                // A newer request replaces the earlier callback, so only the latest caller gets
                // the reply.
                Debug.LogWarning("Another feed request already active. Only one request at time is supported.");
            }
            _callback = aCallback;

            IQFeedRequest lFeedData = new IQFeedRequest();
            lFeedData.context = aContext;
            // aTo goes into the request as given, including null.
            lFeedData.to = aTo;
            var lMessage = new IQSingleMessage( "feed", lFeedData );
            IQ.MakeRequest( lMessage );
        }

    }

}
