// Stand-in for the game's IQ server (iq.sydetix.com), its socket front: a WebSocket at /aserv carrying AServ commands {type, data:{cmd, ...}}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace IQServer
{
	/// <summary>
	/// Each connection is greeted with "welcome". "login" signs in with the access token (as "auth"
	/// does) and then sends the player's own "iq_user". IQ calls ("iq_purchase", "iqtime", ...) are
	/// answered by the same methods as over HTTP, as "iq_METHOD" {json} or "iq_error" {json}. The
	/// game commands: "joinzone" answers and then says "readyforgame"; "raise" answers with a
	/// "statuschange"; "setenv" and "bundlebought" answer; "newaccesstoken" replaces the token.
	/// Everything but login and the IQ time and log calls needs a login first.
	/// </summary>
	public static partial class Server
	{
		public const int NOT_LOGGED_IN = 3001;

		static void AcceptAServ(HttpListenerContext aContext)
		{
			Task.Run(() => ServeAServ(aContext));
		}

		static async Task ServeAServ(HttpListenerContext aContext)
		{
			WebSocket socket;
			try
			{
				socket = (await aContext.AcceptWebSocketAsync(null)).WebSocket;
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("IQServer: " + e.Message);
				return;
			}
			User user = null;
			await SendAServ(socket, "user", new JObject { { "cmd", "welcome" }, { "scversion", 1 },
				{ "serverdate", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") }, { "cryptkey", 0 } });

			byte[] buffer = new byte[8192];
			var text = new MemoryStream();
			try
			{
				while (socket.State == WebSocketState.Open)
				{
					WebSocketReceiveResult result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
					if (result.MessageType == WebSocketMessageType.Close)
					{
						await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
						break;
					}
					text.Write(buffer, 0, result.Count);
					if (!result.EndOfMessage)
						continue;
					JObject message = JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
					text.SetLength(0);
					foreach (JObject reply in Command(message, ref user))
						await SendAServ(socket, (string)reply["type"], (JObject)reply["data"]);
				}
			}
			catch (Exception e) when (e is WebSocketException || e is Newtonsoft.Json.JsonException || e is ObjectDisposedException)
			{
				Console.Error.WriteLine("IQServer: socket closed: " + e.Message);
			}
		}

		static Task SendAServ(WebSocket aSocket, string aType, JObject aData)
		{
			string json = new JObject { { "type", aType }, { "data", aData } }.ToString(Newtonsoft.Json.Formatting.None);
			return aSocket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, CancellationToken.None);
		}

		static JObject[] Command(JObject aMessage, ref User aUser)
		{
			string type = (string)aMessage["type"] ?? "user";
			var data = aMessage["data"] as JObject ?? new JObject();
			string cmd = (string)data["cmd"] ?? "";
			lock (_lock)
			{
				if (cmd.StartsWith("iq"))
					return new[] { IQCommand(type, cmd.StartsWith("iq_") ? cmd.Substring(3) : cmd.Substring(2), data, aUser) };
				if (cmd == "login")
					return Login(type, (string)data["accesstoken"], ref aUser);
				if (aUser == null || aUser.salt == null)
					return new[] { AServError(type, NOT_LOGGED_IN, "Not logged in") };
				switch (cmd)
				{
					case "joinzone":
						return new[] {
							AServReply(type, new JObject { { "cmd", "joinzone" }, { "success", true } }),
							AServReply(type, new JObject { { "cmd", "readyforgame" } }) };
					case "raise":
						return new[] { AServReply(type, new JObject { { "cmd", "statuschange" }, { "newstatus", "raised " + (int?)data["amount"] } }) };
					case "setenv":
						return new[] { AServReply(type, new JObject { { "cmd", "setenv" }, { "success", true } }) };
					case "bundlebought":
						return new[] { AServReply(type, new JObject { { "cmd", "bundlebought" } }) };
					case "newaccesstoken":
						aUser.token = (string)data["newtoken"];
						return new JObject[0];
					default:
						return new[] { AServError(type, UNKNOWN_METHOD, "Unknown command " + cmd) };
				}
			}
		}

		static JObject[] Login(string aType, string aToken, ref User aUser)
		{
			string token = aToken;
			User user = _users.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.token == token);
			try
			{
				user = Authenticate(aToken, user);
			}
			catch (Refusal)
			{
				return new[] { AServReply(aType, new JObject { { "cmd", "login" }, { "success", false } }) };
			}
			aUser = user;
			var auth = (JObject)Handle("auth", null, user);
			long round = (long)auth["round_id"];
			var login = new JObject { { "cmd", "login" }, { "success", true }, { "weeklyresetin", auth["weekly_reset_in"] },
				{ "previousteamscore", 0 }, { "user", new JObject { { "id", user.id }, { "firstName", "Player" }, { "lastName", user.id.ToString() } } } };
			return new[] { AServReply(aType, login), AServReply(aType, new JObject { { "cmd", "iq_user" }, { "json", UserJson(user, round) } }) };
		}

		static JObject IQCommand(string aType, string aMethod, JObject aData, User aUser)
		{
			aData.Remove("cmd");
			try
			{
				if (!Methods.Contains(aMethod))
					throw new Refusal(UNKNOWN_METHOD, "Unknown method " + aMethod);
				if (aMethod != "time" && aMethod != "log" && (aUser == null || aUser.salt == null))
					throw new Refusal(SESSION_EXPIRED, "Session expired");
				return AServReply(aType, new JObject { { "cmd", "iq_" + aMethod }, { "json", Handle(aMethod, aData, aUser) } });
			}
			catch (Refusal r)
			{
				return AServReply(aType, new JObject { { "cmd", "iq_error" }, { "json", Error(aMethod, r.code, r.Message)["data"] } });
			}
			catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is InvalidCastException || e is NullReferenceException)
			{
				return AServReply(aType, new JObject { { "cmd", "iq_error" }, { "json", Error(aMethod, 1002, "Malformed call: " + e.Message)["data"] } });
			}
		}

		/// <summary>"feed" (the post the sample shares for an achievement): pages of this server named after the context.</summary>
		static JObject Feed(JToken aData)
		{
			string page = _listener.Prefixes.First() + "feed/" + Uri.EscapeDataString((string)aData["context"]);
			return new JObject { { "link", page }, { "caption", aData["context"] }, { "description", aData["context"] }, { "picture", page + ".png" } };
		}

		static JObject AServReply(string aType, JObject aData)
		{
			return new JObject { { "type", aType }, { "data", aData } };
		}

		static JObject AServError(string aType, int aCode, string aReason)
		{
			return AServReply(aType, new JObject { { "cmd", "error" }, { "code", aCode }, { "reason", aReason } });
		}
	}
}
