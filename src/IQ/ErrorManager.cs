/*
 * Catches API errors reported by the error controller and decides whether to retry or to pass them
 * on. For three specific error codes it tracks each failed message, asks for re-authentication
 * and, once auth succeeds, resends the message. After more than three failures it gives up and
 * raises ErrorEvent. Every other error code is passed straight to ErrorEvent subscribers. The
 * constructor subscribes to the error and auth controllers, so both must already be registered on
 * the IQFront.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IQ
{


    public class ErrorManager : ServerController
    {

        public delegate void ErrorDelegate(string aMethod, int aErrorCode, string aErrorMessage);
        public event ErrorDelegate ErrorEvent;

        private const int RETRY_MESSAGES_COUNT = 3;
        /// <summary>
        /// Maps each failed message to a pair of values: whether it is still waiting to be resent,
        /// and how many times it has failed.
        /// </summary>
        private Dictionary<Message, KeyValuePair<bool, int> > RetryMessages;

        public ErrorManager(IQFront aIQ): base(aIQ)
        {
            RetryMessages = new Dictionary<Message, KeyValuePair<bool, int>>();

            IQ.GetController<IQErrorController>().ErrorEvent += HandleErrorEvent;
            IQ.GetController<IQAuthController>().AuthSuccessEvent += HandleAuthSuccessEvent;
        }


        private void HandleAuthSuccessEvent(JSON.IQAuthResponse aResponse)
        {
            HandleAuthenticatedEvent(true);
        }

        private void HandleAuthenticatedEvent(bool authenticated) {
            // Copies the keys first, because the loop below changes and removes dictionary
            // entries, which would break a live enumeration.
            var messages = new List<Message>(RetryMessages.Keys);

            foreach (var retryMessage in messages) {
                var values = RetryMessages[retryMessage];

                bool shouldRetry = values.Key;
                int retryCount = values.Value;

                // Resends every waiting message that has failed three times or fewer, and clears
                // its flag so the same message is not sent again on the next auth. Any entry whose
                // flag is already cleared (resent but not failed again) is dropped on the next
                // auth success. If that message fails later, its count starts over from 1.
                if (shouldRetry && retryCount <= RETRY_MESSAGES_COUNT) {
                    Debug.LogWarningFormat("Re-sending message {0} (retry #{1})", retryMessage, retryCount);
                    RetryMessages[retryMessage] = new KeyValuePair<bool, int>(false, retryCount);
                    IQ.MakeRequest(retryMessage);
                } else {
                    RetryMessages.Remove(retryMessage);
                }
            }
        }

        void HandleErrorEvent(string aMethod, int aError, string aMessage, Message aOriginalMessage)
        {
            switch (aError)
            {
            case 3015:
            case 3016:
            case 4010:
                // Keep track of retries
                if (!RetryMessages.ContainsKey(aOriginalMessage))
                {
                    RetryMessages[aOriginalMessage] = new KeyValuePair<bool, int>(true, 0);
                }

                // Trace: the first failure stores 1 and asks for re-auth, and the fourth failure
                // stores 4. Since 4 > 3, ErrorEvent fires, so a message is resent at most three
                // times.
                int retryMessageCount = RetryMessages[aOriginalMessage].Value;
                retryMessageCount++;
                RetryMessages[aOriginalMessage] = new KeyValuePair<bool, int>(true, retryMessageCount);

                if (retryMessageCount > RETRY_MESSAGES_COUNT) {
                    Debug.LogWarningFormat("Could not complete API call '{0}' after trying {1} times. Firing error event.", aMethod, retryMessageCount);
                    if (ErrorEvent != null)
                    {
                        ErrorEvent(aMethod, aError, aMessage);
                    }

                    RetryMessages.Remove(aOriginalMessage);
                } else {
                    Debug.LogWarningFormat("Re-authing for API call '{0}' (retry #{1})", aMethod, retryMessageCount);
                    IQ.authenticationManager.RequestAuth(false);
                }

                break;
            default:
                if (ErrorEvent != null)
                {
                    ErrorEvent(aMethod, aError, aMessage);
                }
                break;
            }
        }
    }
}
