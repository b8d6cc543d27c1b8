using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Signs the client in to the server. Each front supplies its own RequestAuth.
    /// </summary>
    public abstract class AuthenticationManager
    {
        public delegate void InvalidAccessTokenDelegate();

        /// <summary>
        /// Raised when the server refuses the access token, so the caller can sign in again.
        /// </summary>
        public event InvalidAccessTokenDelegate InvalidAccessTokenEvent;

        public AuthenticationManager(IQFront aIQ)
        {
            IQ = aIQ;
        }

        public IQFront IQ { get; private set; }

        public abstract void RequestAuth(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null);

        public void Authenticate(bool aIsRefresh = false, IList<IQSingleMessage> aInclude = null)
        {
            RequestAuth(aIsRefresh, aInclude);
        }

        public void FireInvalidAccessTokenEvent()
        {
            if (InvalidAccessTokenEvent != null)
            {
                InvalidAccessTokenEvent();
            }
        }
    }
}
