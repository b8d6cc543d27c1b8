/*
 * Sends gifts of a bundle to one or more recipients and reports the outcome through success and
 * failure events. Success comes through DataReceived. Failure comes from the error manager's
 * ErrorEvent, filtered to the "sendgift" method. The constructor subscribes to errorManager, so
 * that must already exist.
 */
using System.Collections.Generic;
using IQ.JSON;
using UnityEngine;

namespace IQ
{
    public class IQSendGiftController : ServerController
    {
        public IQSendGiftController(IQFront aIQ) : base(aIQ)
        {
            IQ.errorManager.ErrorEvent += HandleError;
        }

        public event HandleSendGiftSuccess SendGiftSuccessEvent;

        public delegate void HandleSendGiftSuccess(IQSendGiftResponse aResponse);
        
        public event HandleSendGiftFailed SendGiftFailedEvent;

        public delegate void HandleSendGiftFailed();

        public void SendGift(int aToID, Bundle aBundle, string aType = "")
        {
            // Wraps the single recipient in an array so both overloads share one path.
            SendGift(new[] { aToID }, aBundle, aType);
        }

        public void SendGift(int[] aToIDs, Bundle aBundle, string aType = "")
        {
            IQSendGiftRequest data = new IQSendGiftRequest(aToIDs, aBundle.id, aType);

            IQSingleMessageHTTPRequest request = new IQSingleMessageHTTPRequest("sendgift", data);

            List<IQSingleMessage> include = new List<IQSingleMessage>();
            // Adds a gift-recipients request for the same bundle to this call.
            include.Add(IQ.giftRecipientsController.RequestGiftRecipients<IQSingleMessage>(86400, aBundle.id));
            request.include = include;

            // Sent through the server directly, with no online check or queueing, unlike the score
            // and consume requests.
            IQ.server.MakeRequest(request);
        }

        void HandleError(string aMethod, int aErrorCode, string aErrorMessage)
        {
            // The error manager reports every error, so errors from other methods are ignored
            // here.
            if (aMethod != "sendgift")
                return;

            if (SendGiftFailedEvent != null)
            {
                SendGiftFailedEvent();
            }
        }

        public override void DataReceived(Data aData)
        {
            IQSendGiftResponse response = aData as IQSendGiftResponse;
            
            if (SendGiftSuccessEvent != null)
            {
                SendGiftSuccessEvent(response);
            }
        }
    }
}
