using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using IQ;
using IQ.JSON;
using NDF;
using Debug = NDF.Debug;

namespace VELRATO
{
	/// <summary>
	/// The socket of IQFrontAServ: one WebSocket to ws://APIDOMAIN/aserv (wss when PROTOCOL is
	/// https), opened when the front is made. Messages sent before it is open wait and go out in
	/// order. IQ calls travel as "iq" commands (AServResponseConverter); their replies and the
	/// login reply are handled on the main thread, every other command goes to the front's action
	/// controller.
	/// </summary>
	public class WebSocketServerIOUnityEditor : ServerIO
	{
		const string PATH = "/aserv";

		IQFront _iq;
		ClientWebSocket _socket = new ClientWebSocket ();
		AServResponseConverter _converter = new AServResponseConverter ();
		readonly object _sendLock = new object ();
		Task _sending;
		// The IQ calls sent and not yet answered, by method, so a reply (or error) goes to its
		// controller with the call it answers, as over HTTP.
		Dictionary<string, Queue<Message>> _pending = new Dictionary<string, Queue<Message>> ();

		public WebSocketServerIOUnityEditor (IQFront aIQ)
		{
			_iq = aIQ;
			// Replies are handed to the main thread through Loom, which must be made there.
			Loom.Initialize ();
			Uri uri = new Uri (string.Format ("{0}://{1}{2}", Config.PROTOCOL == "https" ? "wss" : "ws", Config.APIDOMAIN, PATH));
			Debug.Log ("Connecting to " + uri, Debug.cat.NETWORK);
			_sending = Open (uri);
		}

		public bool IsOnline {
			get {
				return _socket.State == WebSocketState.Open;
			}
		}

		public void MakeRequest (Message aMessage)
		{
			// AServMessages are written as they are; IQ calls are rewritten into "iq" commands.
			string json = aMessage is IQMessage ? JsonConvert.SerializeObject (aMessage, _converter) : JsonConvert.SerializeObject (aMessage);
			Debug.LogFormat (" --> {0}", Debug.cat.NETWORK, json);
			lock (_sendLock) {
				if (aMessage is IQMessage) {
					string method = ((IQMessage)aMessage).method;
					if (!_pending.ContainsKey (method)) {
						_pending [method] = new Queue<Message> ();
					}
					_pending [method].Enqueue (aMessage);
				}
				_sending = _sending.ContinueWith (t => Send (json)).Unwrap ();
			}
		}

		public void CloseConnection ()
		{
			lock (_sendLock) {
				_sending = _sending.ContinueWith (t => Close ()).Unwrap ();
			}
		}

		async Task Open (Uri aUri)
		{
			try {
				await _socket.ConnectAsync (aUri, CancellationToken.None);
				var receiving = Receive ();
			} catch (Exception e) {
				Debug.LogWarning ("Could not connect to " + aUri + ": " + e.Message, Debug.cat.NETWORK);
			}
		}

		async Task Send (string aJSON)
		{
			try {
				await _socket.SendAsync (new ArraySegment<byte> (Encoding.UTF8.GetBytes (aJSON)), WebSocketMessageType.Text, true, CancellationToken.None);
			} catch (Exception e) {
				Debug.LogWarning ("Could not send message: " + e.Message, Debug.cat.NETWORK);
			}
		}

		async Task Close ()
		{
			try {
				if (_socket.State == WebSocketState.Open) {
					await _socket.CloseAsync (WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
				}
			} catch (Exception e) {
				Debug.LogWarning ("Could not close connection: " + e.Message, Debug.cat.NETWORK);
			}
		}

		async Task Receive ()
		{
			byte[] buffer = new byte[8192];
			MemoryStream text = new MemoryStream ();
			try {
				while (_socket.State == WebSocketState.Open) {
					WebSocketReceiveResult result = await _socket.ReceiveAsync (new ArraySegment<byte> (buffer), CancellationToken.None);
					if (result.MessageType == WebSocketMessageType.Close) {
						break;
					}
					text.Write (buffer, 0, result.Count);
					if (result.EndOfMessage) {
						HandleResponse (Encoding.UTF8.GetString (text.ToArray ()));
						text.SetLength (0);
					}
				}
			} catch (Exception e) {
				Debug.LogWarning ("Connection lost: " + e.Message, Debug.cat.NETWORK);
			}
			Debug.Log ("Connection closed", Debug.cat.NETWORK);
		}

		void HandleResponse (string aResponse)
		{
			Debug.LogFormat (" <-- {0}", Debug.cat.NETWORK, aResponse);

			AServMessage message = null;
			try {
				message = _converter.GetMessage (aResponse);
			} catch (Exception e) {
				Debug.LogWarningFormat ("Could not parse message (data: '{0}'): {1}", Debug.cat.NETWORK, aResponse, e.Message);
			}
			if (message == null || message.data == null) {
				return;
			}

			var data = (AServData)message.data;
			if (data is AServIQResponse) {
				Loom.QueueOnMainThread (() => HandleIQResponse ((AServIQResponse)data));
			} else if (data is AServLoginResponse) {
				Loom.QueueOnMainThread (() => HandleLogin ((AServLoginResponse)data));
			} else {
				var front = _iq as IQFrontAServ;
				if (front != null && front.aservActionController != null) {
					front.aservActionController.DataReceived (data);
				} else {
					Debug.LogWarning ("No action controller for " + data.cmd, Debug.cat.NETWORK);
				}
			}
		}

		/// <summary>
		/// An IQ reply is read as the HTTP front reads one ({method, data}) and goes to the same
		/// controller; a reply nobody asked for (e.g. the user data after login) comes with itself
		/// as the call.
		/// </summary>
		void HandleIQResponse (AServIQResponse aResponse)
		{
			var reply = new JObject ();
			reply ["method"] = aResponse.iqcmd;
			if (aResponse.json != null) {
				reply ["data"] = JToken.FromObject (aResponse.json);
			}

			IQMessageResponse parsed = _iq.iqResponseController.GetMessage (reply.ToString ());
			if (parsed == null) {
				return;
			}
			string method = parsed.data is IQErrorResponse ? ((IQErrorResponse)parsed.data).method : parsed.method;
			Message original = parsed;
			lock (_sendLock) {
				if (method != null && _pending.ContainsKey (method) && _pending [method].Count > 0) {
					original = _pending [method].Dequeue ();
				}
			}
			IServerController sc = _iq.iqResponseController.GetController (parsed);
			if (sc != null) {
				sc.DataReceived (parsed.data, original);
			}
		}

		void HandleLogin (AServLoginResponse aResponse)
		{
			if (aResponse.success) {
				_iq.authenticationModel.WeeklyResetIn = aResponse.weeklyresetin;
			}
			_iq.authenticationModel.Authenticated = aResponse.success;
		}
	}
}
