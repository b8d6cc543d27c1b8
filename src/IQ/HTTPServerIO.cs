/*
 * Sends IQ messages to the HTTP API and routes the replies to controllers. MakeRequest runs
 * WWWRequest on Loom's coroutine runner. WWWRequest wraps the message, serializes it through the
 * front's IQResponseController, signs it and posts it to /api/1/<method>, then passes the response
 * text to HandleResponse. HandleResponse parses that text and dispatches the main payload and
 * every included message to the controller named by its method. Online state is read from the
 * shared ConnectionChecker.
 */
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using IQ.JSON;
using Newtonsoft.Json;
using System;
using NDF;
using Debug = NDF.Debug;
using VELRATO;

namespace IQ {
    public class HTTPServerIO : ServerIO {

        const int API_VERSION = 1;

        IQFront _iq;

        static bool _initialized;

        public HTTPServerIO( IQFront aIQ ) {
            Debug.Log( "Creating HTTPServerIO", Debug.cat.NETWORK );
            _iq = aIQ;

            EnableMessageHandlers = true;
        }

		/// <summary>
		/// Only sets a static flag, so later calls return at once.
		/// </summary>
		public static void Initialize() {
            if(_initialized) return;

            _initialized = true;
		}

        public IQFront IQ {
            get {
                return _iq;
            }
        }

        public bool EnableMessageHandlers { get; set; }

        public bool IsOnline {
            get {
                return ConnectionChecker.Instance.IsConnected;
            }
        }

        public System.Action<bool> ServerConnectedEvent { 
            get { 
                return null;
            } 
            set {
            }
        }

        public void MakeRequest( Message aMessage ) {
            Loom.Current.StartCoroutine( WWWRequest( (IQ.JSON.IQMessage)aMessage ) );
        }

        public void CloseConnection() {
        }

		public void SetEncryption( int aCryptKey ) {
			if(aCryptKey > 0) {
				Debug.LogWarning( "Not implemented" );
			}
		}

		IEnumerator WWWRequest(IQ.JSON.IQMessage aIQMessage) {
			object wrapper = null;
			if(aIQMessage.Type == global::IQ.JSON.IQMessage.MessageType.LIST)
			{
				// For a LIST message the wrapper is IQListMessageWrapper closed over the message's
				// own generic arguments, e.g. a message of type X<Foo> yields
				// IQListMessageWrapper<Foo>. Activator then calls the constructor that takes the
				// front and the message.
				Type t = typeof(IQListMessageWrapper<>);
				Type[] typeArgs = aIQMessage.GetType().GetGenericArguments();
				Type constructed = t.MakeGenericType(typeArgs);

				wrapper = Activator.CreateInstance(constructed, IQ, aIQMessage);
			}
			else
				wrapper = new IQSingleMessageWrapper(IQ, (JSON.IQSingleMessage)aIQMessage);

			string json = IQ.iqResponseController.GetJSON(wrapper as IQMessage);

			// With API_VERSION 1 and method "stats", the URL ends in "/api/1/stats".
			string url = string.Format("{0}://{1}/api/{2}/{3}", Config.PROTOCOL, Config.APIDOMAIN, API_VERSION, aIQMessage.method);
			
			if(UnityEngine.Debug.isDebugBuild)
				Debug.LogFormat(" --> {0}", Debug.cat.NETWORK, json);

			Dictionary<string, string> headers = new Dictionary<string, string>();
			// X-signature is the lowercase hex SHA-1 of the UTF-8 bytes of client version, JSON
			// body and authentication salt joined in that order. The body posted is exactly the
			// json string that was hashed, so the two must not diverge.
			headers.Add("X-signature", HTTPServerIO.SHA1HashStringForUTF8String(Config.CLIENT_VERSION + json + IQ.authenticationModel.Salt));
			WWW www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(json), headers);

			yield return www;

            HandleResponse( www.text, aIQMessage);
		}

		static public string SHA1HashStringForUTF8String(string s)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes( s );

			var sha1 = SHA1.Create();
			byte[] hashBytes = sha1.ComputeHash( bytes );

			return HexStringFromBytes( hashBytes );
		}

		/// <summary>
		/// Each byte becomes two lowercase hex digits, e.g. bytes 0x0A, 0xFF give "0aff", so a
		/// 20-byte SHA-1 gives 40 characters.
		/// </summary>
		public static string HexStringFromBytes(byte[] bytes)
		{
			var sb = new System.Text.StringBuilder();

			foreach (byte b in bytes)
			{
				var hex = b.ToString("x2");
				sb.Append(hex);
			}

			return sb.ToString();
		}

		/// <summary>
		/// These copy the raw UTF-16 code units in memory order, two bytes per char, rather than
		/// encoding text.
		/// </summary>
		byte[] GetBytes(string str) {
			byte[] bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}

		string GetString(byte[] bytes) {
			char[] chars = new char[bytes.Length / sizeof(char)];
			System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
			return new string(chars);
		}

        void HandleResponse(string aResponse, IQ.JSON.IQMessage aMessage ) {
            if(UnityEngine.Debug.isDebugBuild)
                Debug.LogFormat(" <-- {0}", Debug.cat.NETWORK, aResponse);

            // An empty or null response is reported to IQErrorController as a synthetic error with
            // code -1 and message "No data", keyed by the request's method, so the handler for
            // that method still hears back.
            if(string.IsNullOrEmpty(aResponse)) {
				Debug.LogWarning("Received empty response from server. Ignoring message.");

				var errResponse = new IQ.JSON.IQErrorResponse();
				errResponse.error = -1;
				errResponse.method = aMessage.method;
				errResponse.message = "No data";

				IQ.GetController<IQErrorController>().DataReceived(errResponse);
                return;
            }
            IQResponseController controller = IQ.iqResponseController;
            var parsedResponse = controller.GetMessage(aResponse);
            // Text that does not parse is logged and dropped, and no controller is notified.
            if(parsedResponse == null) {
				Debug.LogWarningFormat("Could not parse message to valid IQ message. Ignoring message (data: '{0}')", Debug.cat.NETWORK, aResponse);
                return;
            }

			//Handle actual message
            IServerController sc = controller.GetController(parsedResponse);

            // The main payload's controller also receives the original request; included messages
            // are dispatched without it.
            sc.DataReceived(parsedResponse.data as IQData, aMessage);

            //Handle includes
			foreach(var includedMessage in parsedResponse.includes) {
				
				sc = controller.GetController(includedMessage);
				sc.DataReceived(includedMessage.data as IQData);
			}
			
        }
	}
}
