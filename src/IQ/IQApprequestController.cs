using System;
using System.Collections.Generic;
using UnityEngine;

using IQ.JSON;

namespace IQ
{

    public class IQApprequestController : ServerController
    {

        public IQApprequestController(IQFront aIQ) : base( aIQ )
        {
        }

        /// <summary>
        /// Holds the one pending callback. It is cleared before it runs, so the callback may start
        /// a new request; a reply with nothing pending is logged and dropped.
        /// </summary>
        private Action<IQApprequestResponse> _callback;

        public override void DataReceived(Data aData)
        {
            IQApprequestResponse lResponse = (IQApprequestResponse)aData;

            if (_callback == null)
            {
                Debug.LogWarning("Unexpected apprequest response");
                return;
            }

            Action<IQApprequestResponse> callback = _callback;
            _callback = null;
            callback(lResponse);
        }

        public void RequestApprequest(string aContext, List<int> aTo, Action<IQApprequestResponse> aCallback)
        {
            // A newer request replaces the earlier callback, so only the latest caller gets the
            // reply.
            if (_callback != null)
            {
                Debug.LogWarning("Another apprequest already active. Only one request at time is supported.");
            }
            _callback = aCallback;

            // A null recipient list is sent as an empty list.
            var lTo = aTo ?? new List<int>();
            var reqData = new IQApprequestRequest( aContext, lTo );
            var lMessage = new IQSingleMessage( "apprequest", reqData );
            IQ.MakeRequest( lMessage );
        }

    }

}
