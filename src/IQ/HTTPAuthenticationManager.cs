/*
 * Handles authentication requests over HTTP by passing them unchanged to the auth controller.
 */
using IQ.JSON;
using System.Collections.Generic;

namespace IQ
{
    public class HTTPAuthenticationManager : AuthenticationManager
    {
        public HTTPAuthenticationManager(IQFront aIQ) : base(aIQ)
        {
        }

        public override void RequestAuth(bool aIsRefresh, IList<IQSingleMessage> aInclude = null)
        {
            IQ.authController.RequestAuth(aIsRefresh, aInclude);
        }
    }
}
