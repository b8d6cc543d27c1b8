using System.Collections.Generic;
using IQ.JSON;
using NDF;
using Debug = NDF.Debug;

namespace IQ
{
    /// <summary>
    /// Sends "auth" and keeps the authentication model in step with the replies. Created inside
    /// the ErrorManager constructor, so it must not use IQ.errorManager.
    /// </summary>
    public class IQAuthController : ServerController
    {
        /// <summary>
        /// Error code the server sends when it refuses the access token.
        /// </summary>
        public const int INVALID_ACCESS_TOKEN = 4001;

        public delegate void AuthSuccessDelegate(IQAuthResponse aResponse);
        public event AuthSuccessDelegate AuthSuccessEvent;

        public IQAuthController(IQFront aIQ) : base(aIQ)
        {
            IQ.GetController<IQErrorController>().ErrorEvent += HandleErrorEvent;
        }

        public void RequestAuth(bool aIsRefresh, IList<IQSingleMessage> aInclude)
        {
            IQAuthRequest data = new IQAuthRequest();
            data.refresh = aIsRefresh;

            IQSingleMessageHTTPRequest request = new IQSingleMessageHTTPRequest("auth", data);
            request.include = aInclude;
            IQ.MakeRequest(request);
        }

        public override void DataReceived(Data aData)
        {
            IQAuthResponse response = (IQAuthResponse)aData;

            IQ.authenticationModel.Salt = response.salt;
            IQ.authenticationModel.RoundID = response.round_id;
            IQ.authenticationModel.WeeklyResetIn = response.weekly_reset_in;
            IQ.authenticationModel.Created = response.created;
            IQ.authenticationModel.Authenticated = true;

            if (AuthSuccessEvent != null)
            {
                AuthSuccessEvent(response);
            }
        }

        /// <summary>
        /// A refused "auth" signs the client out; a refused token also asks for a new one.
        /// </summary>
        private void HandleErrorEvent(string aMethod, int aErrorCode, string aErrorMessage, Message aOriginalMessage)
        {
            if (aMethod != "auth")
                return;

            Debug.LogWarningFormat("Authentication failed ({0}): {1}", Debug.cat.NETWORK, aErrorCode, aErrorMessage);
            IQ.authenticationModel.Authenticated = false;

            if (aErrorCode == INVALID_ACCESS_TOKEN)
            {
                IQ.authenticationManager.FireInvalidAccessTokenEvent();
            }
        }
    }
}
