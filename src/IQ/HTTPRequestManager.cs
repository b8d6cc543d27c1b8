/*
 * Sends award-level and consume requests directly when online and authenticated, and otherwise
 * queues them locally. The queued actions go out in a single "queue" call when the connection
 * comes back. _queue holds the pending actions in order. _sent holds a snapshot of what the
 * current queue call carries. Success removes that many items from the front of _queue, and
 * failure only clears _sent so the same items are sent again on the next reconnect. Log requests
 * always go out directly and are never queued.
 */
using System;
using System.Collections.Generic;
using IQ.JSON;
using UnityEngine;

namespace IQ
{
    public class HTTPRequestManager : ServerController, IRequestManager
    {
        /// <summary>
        /// Pending actions, oldest first; new ones are always appended at the end.
        /// </summary>
        private List<IQQueueRequest.QueueRequestItem> _queue;

        /// <summary>
        /// The actions of the "queue" call in flight; null while none is.
        /// </summary>
        private List<IQQueueRequest.QueueRequestItem> _sent;

        public HTTPRequestManager(IQFront aIQ) : base(aIQ)
        {
            _queue = new List<IQQueueRequest.QueueRequestItem>();

            ConnectionChecker.ConnectionChangedEvent += HandleConnectionChangedEvent;

            IQ.GetController<IQQueueController>().QueueSuccessEvent += HandleQueueSuccessEvent;
            IQ.GetController<IQQueueController>().QueueFailedEvent += HandleQueueFailedEvent;
        }

        void HandleQueueFailedEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage)
        {
            Debug.LogWarning("Got error after sending queued commands. What do???");
            _sent = null;
        }

        /// <summary>
        /// Flushes on reconnect, and only if something is waiting and no queue call is in flight.
        /// </summary>
        void HandleConnectionChangedEvent(bool isConnected)
        {
            if (isConnected && _queue.Count > 0 && _sent == null)
            {
                ProcessQueue();
            }
        }

        /// <summary>
        /// On success, removes the actions that call sent; ones queued meanwhile stay.
        /// </summary>
        void HandleQueueSuccessEvent(IQQueueResponse aResponse)
        {
            // Removing from the front works because ProcessQueue snapshots the queue in order and
            // later additions only go on the end.
            _queue.RemoveRange(0, _sent.Count);
            _sent = null;
        }

        public void RequestAwardLevel(int aBrainMeterLevel)
        {
            // Turns the brain-meter level number into the reward level's id, which is what the
            // request sends.
            BrainMeterLevel level = IQ.rewardModel.GetLevel(aBrainMeterLevel);

            IQAwardLevelRequest data = new IQAwardLevelRequest();
            data.id = level.id;

            IQSingleMessageHTTPRequest request = new IQSingleMessageHTTPRequest("awardlevel", data);

            List<IQSingleMessage> include = new List<IQSingleMessage>();
            // Also requests products and user data, so the response refreshes both after the
            // award.
            include.Add(new IQSingleMessage("products", new IQProductsRequest()));
            include.Add(new IQSingleMessage("user", new IQUserRequest()));
            request.include = include;

            // This same online-and-authenticated check decides the direct-or-queue choice in
            // ConsumeProduct and in IQScoreController.SubmitScore.
            if (IQ.server.IsOnline && IQ.authenticationModel.Authenticated)
            {
                IQ.MakeRequest(request);
            }
            else
            {
                AddToQueue(request);
            }
        }

        public void ConsumeProduct(string aProductID, int aLevel = 1)
        {
            IQConsumeRequest data = new IQConsumeRequest();
            data.id = aProductID;
            data.level = aLevel;
            // Each call consumes exactly one unit.
            data.amount = 1;

            IQSingleMessageHTTPRequest request = new IQSingleMessageHTTPRequest("consume", data);

            List<IQSingleMessage> include = new List<IQSingleMessage>();
            include.Add(new IQSingleMessage("products", new IQProductsRequest()));
            request.include = include;

            if (IQ.server.IsOnline && IQ.authenticationModel.Authenticated)
            {
                IQ.MakeRequest(request);
            }
            else
            {
                AddToQueue(request);
            }
        }

        public void Log(IQLogRequest.Type aLogType, AbstractLogData aLogData)
        {
            var logData = new IQLogRequest(string.Empty, aLogType, aLogData);
            var request = new IQSingleMessage("log", logData);
            this.IQ.MakeRequest(request);
        }

        public void AddToQueue(IQSingleMessage aMessage)
        {
            Debug.Log("AddToQueue: " + aMessage.method);

            IQQueueRequest.QueueRequestItem item = new IQQueueRequest.QueueRequestItem(aMessage.method, aMessage.data);
            // Records the time as whole seconds since the Unix epoch in UTC; the int cast drops
            // any fractional second.
            item.ts = (int)DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds;
            _queue.Add(item);

            // Calls the message's response controller right away with null data, so the caller is
            // notified even though the server has not answered yet.
            IQ.iqResponseController.GetController(aMessage).DataReceived(null);
        }

        private bool HasQueue { get { return _queue.Count > 0; } }

        void ProcessQueue()
        {
            Debug.LogFormat("Processing queue. There are {0} items in queue.", _queue.Count);

            IQQueueRequest data = new IQQueueRequest();
            // Copies the queue, so actions added while the call is in flight do not change what
            // was sent or how many are removed on success.
            _sent = new List<IQQueueRequest.QueueRequestItem>(_queue);
            data.list = _sent;

            IQ.MakeRequest("queue", data);
        }
    }
}
