/*
 * Binds IQFront to HTTP by installing HTTPServerIO as transport, together with the HTTP
 * authentication and request managers. It turns the Data overloads into IQSingleMessage requests,
 * with the method defaulting to "user".
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ {
	public class IQFrontHTTP : IQFront {
        public IQFrontHTTP() {
            server = new HTTPServerIO( this );
            authenticationManager = new HTTPAuthenticationManager(this);
            requestManager = new HTTPRequestManager( this );
		}

		override public void MakeRequest(Data aData) {
			MakeRequest("user", aData);
		}

		override public void MakeRequest(string aType, Data aData) {
			MakeRequest(new IQ.JSON.IQSingleMessage(aType, aData as IQData));
		}
			
		override public void MakeRequest(Message aMessage) {
			server.MakeRequest(aMessage);
		}

		/// <summary>
		/// include is assigned even when aInclude is null, which clears any list left on a reused
		/// message.
		/// </summary>
		public void MakeRequest(IQ.JSON.IQSingleMessageHTTPRequest aMessage, IList<IQ.JSON.IQSingleMessage> aInclude = null) {
			aMessage.include = aInclude;
			server.MakeRequest(aMessage);
		}
	}
}
