// Stand-in for the game's IQ server (iq.sydetix.com): HttpListener on 127.0.0.1, state in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace IQServer
{
	/// <summary>
	/// Answers POST /api/1/METHOD with {method, data, includes[]}, GET .../crossdomain.xml with
	/// 200 and GET /pictures/ID.png with the player's picture. A player is known by the access
	/// token sent in each call; "auth" opens a session whose salt signs the later calls
	/// (X-signature = sha1hex("1" + body + salt)).
	/// </summary>
	public static partial class Server
	{
		public const int UNKNOWN_METHOD = 1001;
		public const int SESSION_EXPIRED = 3015;
		public const int INVALID_ACCESS_TOKEN = 4001;
		public const int BAD_SIGNATURE = 4010;
		public const int PURCHASE_REFUSED = 5001;

		const long EPOCH = 363600; // 1970-01-05 05:00 UTC, start of round 0
		const long WEEK = 604800;

		/// <summary>Test-only switch: while false every purchase is refused as unpaid.</summary>
		public static bool AllowPurchases;

		/// <summary>Test-only: moves the server's clock, e.g. a day on for the next sign-in.</summary>
		public static TimeSpan ClockShift;

		// The client sends no location, so a user lives where the server places newcomers; nor a
		// profile, so newcomers are men and women in turn.
		const string COUNTRY = "fi", CITY = "Helsinki, Finland";

		static readonly List<JObject> Logs = new List<JObject>();

		class User
		{
			public int id;
			public string token, salt, created, gender, city, country;
			public int level, consecutiveDays;
			public bool justCreated;
			public long lastAuthDay;
			public long lastSeen;
			public readonly Dictionary<long, long> scores = new Dictionary<long, long>();
			public readonly Dictionary<string, string> data = new Dictionary<string, string>();
			public readonly Dictionary<string, int> bought = new Dictionary<string, int>();
			public long Score(long round) { long s; return scores.TryGetValue(round, out s) ? s : 0; }
			public long Highscore { get { return scores.Count == 0 ? 0 : scores.Values.Max(); } }
		}

		class Refusal : Exception
		{
			public readonly int code;
			public Refusal(int aCode, string aMessage) : base(aMessage) { code = aCode; }
		}

		// The store bundles: id, crystals, price.
		static readonly (string id, int amount, double price)[] Bundles = {
			("crystals_xxxxs", 5, 0.99), ("crystals_xxxs", 10, 1.99), ("crystals_xxs", 20, 2.99), ("crystals_xs", 40, 4.99),
			("crystals_s", 80, 9.99), ("crystals_m", 180, 19.99), ("crystals_l", 500, 49.99), ("crystals_xl", 1200, 99.99) };
		const string PRODUCT = "crystals";

		static readonly HashSet<string> Methods = new HashSet<string> {
			"time", "auth", "user", "stats", "config", "countries", "cities", "scores", "score", "queue",
			"multidata", "data", "products", "bundles", "purchase", "apprequest", "log", "feed" };

		static readonly object _lock = new object();
		static readonly List<User> _users = new List<User>();
		static HttpListener _listener;
		static int _port;

		// Every player's picture: a PNG of one pixel.
		static readonly byte[] Picture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

		/// <summary>
		/// Starts listening on 127.0.0.1:aPort (0 picks a free port), in place of any earlier
		/// listener, and returns the port.
		/// </summary>
		public static int Start(int aPort = 0)
		{
			Stop();
			if (aPort == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				aPort = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			var listener = new HttpListener();
			listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", aPort));
			listener.Start();
			_listener = listener;
			_port = aPort;
			new Thread(() => Serve(listener)) { IsBackground = true, Name = "IQServer" }.Start();
			return aPort;
		}

		/// <summary>Stops listening; what was stored stays for the next Start.</summary>
		public static void Stop()
		{
			if (_listener != null)
			{
				_listener.Close();
				_listener = null;
			}
		}

		/// <summary>Test-only: ends every session, as when the server drops them.</summary>
		public static void ExpireSessions()
		{
			lock (_lock)
			{
				foreach (User u in _users)
					u.salt = null;
			}
		}

		/// <summary>Every "log" call received so far: {user, message, type, data}.</summary>
		public static JObject[] ReceivedLogs()
		{
			lock (_lock)
				return Logs.ToArray();
		}

		static void Serve(HttpListener aListener)
		{
			while (aListener.IsListening)
			{
				HttpListenerContext context;
				try { context = aListener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("IQServer: " + e); }
			}
		}

		static void Answer(HttpListenerContext aContext)
		{
			HttpListenerRequest request = aContext.Request;
			string path = request.Url.AbsolutePath;
			string reply;
			int status = 200;
			if (request.IsWebSocketRequest && path == "/aserv")
			{
				AcceptAServ(aContext);
				return;
			}
			if (request.HttpMethod == "GET" && path.StartsWith("/pictures/"))
			{
				aContext.Response.ContentType = "image/png";
				aContext.Response.OutputStream.Write(Picture, 0, Picture.Length);
				aContext.Response.Close();
				return;
			}
			if (request.HttpMethod == "GET" && path.EndsWith("/crossdomain.xml"))
			{
				reply = "<?xml version=\"1.0\"?><cross-domain-policy><allow-access-from domain=\"*\"/></cross-domain-policy>";
			}
			else if (request.HttpMethod == "POST" && path.StartsWith("/api/1/"))
			{
				string body;
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
					body = reader.ReadToEnd();
				lock (_lock)
					reply = Call(path.Substring("/api/1/".Length), body, request.Headers["X-signature"]).ToString(Newtonsoft.Json.Formatting.None);
			}
			else
			{
				status = 404;
				reply = "";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply);
			aContext.Response.StatusCode = status;
			aContext.Response.ContentType = status == 200 && reply.StartsWith("{") ? "application/json" : "text/xml";
			aContext.Response.OutputStream.Write(bytes, 0, bytes.Length);
			aContext.Response.Close();
		}

		static JObject Call(string aMethod, string aBody, string aSignature)
		{
			try
			{
				JObject envelope = JObject.Parse(aBody);
				string token = (string)envelope["access_token"];
				User user = _users.FirstOrDefault(u => !string.IsNullOrEmpty(token) && u.token == token);

				if (!Methods.Contains(aMethod))
					throw new Refusal(UNKNOWN_METHOD, "Unknown method " + aMethod);
				if (aMethod == "auth")
					user = Authenticate(token, user);
				else if (aMethod != "time" && aMethod != "log")
				{
					if (user == null || user.salt == null)
						throw new Refusal(SESSION_EXPIRED, "Session expired");
					if (aSignature != Sha1("1" + aBody + user.salt))
						throw new Refusal(BAD_SIGNATURE, "Invalid signature");
				}

				JToken data = Handle(aMethod, envelope["data"], user);
				var includes = new JArray();
				if (envelope["include"] is JArray include)
				{
					foreach (JToken message in include)
						includes.Add(Reply((string)message["method"], message["data"], user));
				}
				return new JObject { { "method", aMethod }, { "data", data }, { "includes", includes } };
			}
			catch (Refusal r)
			{
				return Error(aMethod, r.code, r.Message);
			}
			catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is InvalidCastException || e is NullReferenceException)
			{
				return Error(aMethod, 1002, "Malformed call: " + e.Message);
			}
		}

		static JObject Reply(string aMethod, JToken aData, User aUser)
		{
			try { return new JObject { { "method", aMethod }, { "data", Handle(aMethod, aData, aUser) } }; }
			catch (Refusal r) { return Error(aMethod, r.code, r.Message); }
		}

		static JObject Error(string aMethod, int aCode, string aMessage)
		{
			return new JObject {
				{ "method", "error" },
				{ "data", new JObject { { "error", aCode }, { "method", aMethod }, { "message", aMessage } } },
				{ "includes", new JArray() } };
		}

		static User Authenticate(string aToken, User aUser)
		{
			if (string.IsNullOrEmpty(aToken))
				throw new Refusal(INVALID_ACCESS_TOKEN, "Invalid access token");
			if (aUser == null)
			{
				aUser = new User { id = _users.Count + 1, token = aToken, created = Now.UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss"), justCreated = true,
					country = COUNTRY, city = CITY, gender = _users.Count % 2 == 0 ? "male" : "female" };
				_users.Add(aUser);
			}
			else
				aUser.justCreated = false;
			// Days in a row with a sign-in: one more after yesterday's, back to 1 after a gap.
			long day = Now.ToUnixTimeSeconds() / 86400;
			if (day != aUser.lastAuthDay)
				aUser.consecutiveDays = day == aUser.lastAuthDay + 1 ? aUser.consecutiveDays + 1 : 1;
			aUser.lastAuthDay = day;
			aUser.salt = Guid.NewGuid().ToString("N");
			return aUser;
		}

		static JToken Handle(string aMethod, JToken aData, User aUser)
		{
			long now = Now.ToUnixTimeSeconds();
			long round = (now - EPOCH) / WEEK;
			if (aUser != null)
				aUser.lastSeen = now;
			switch (aMethod)
			{
				case "time":
					return new JObject { { "unix_time", (int)now } };
				case "auth":
					return new JObject {
						{ "salt", aUser.salt }, { "round_id", round }, { "weekly_reset_in", (round + 1) * WEEK - (now - EPOCH) },
						{ "created", aUser.justCreated } };
				case "user":
				{
					long r = Flag(aData, "previous") ? round - 1 : round;
					var ids = aData?["id"] as JArray;
					if (ids == null || ids.Count == 0)
						return UserJson(aUser, r);
					var found = _users.Where(u => ids.Any(i => (int)i == u.id)).ToList();
					return found.Count == 1 ? UserJson(found[0], r) : new JObject { { "list", new JArray(found.Select(u => UserJson(u, r))) } };
				}
				case "stats":
				{
					bool previous = Flag(aData, "previous");
					long r = previous ? round - 1 : round;
					var scored = _users.Where(u => u.scores.ContainsKey(r)).ToList();
					var genders = new JArray(scored.Where(u => u.gender != null).GroupBy(u => u.gender).Select(g => new JObject {
						{ "gender", g.Key }, { "score", (int)g.Average(u => u.Score(r)) },
						{ "leader", new JArray(UserJson(g.OrderByDescending(u => u.Score(r)).First(), r)) } }));
					return new JObject { { "previous", previous }, { "peer_average_score", scored.Count == 0 ? 0 : (int)scored.Average(u => u.Score(r)) }, { "genders", genders } };
				}
				case "config":
					return new JObject();
				case "countries":
				case "cities":
				{
					bool cities = aMethod == "cities";
					var list = new JArray(_users.Where(u => (cities ? u.city : u.country) != null).GroupBy(u => cities ? u.city : u.country).Select(g => cities
						? new JObject { { "name", g.Key }, { "score", (int)g.Average(u => u.Score(round)) } }
						: new JObject { { "country", g.Key }, { "name", g.Key }, { "score", (int)g.Average(u => u.Score(round)) } }));
					return new JObject { { "previous", false }, { "list", list } };
				}
				case "scores":
				{
					bool previous = Flag(aData, "previous");
					long r = previous ? round - 1 : round;
					int limit = aData?["limit"] != null ? (int)aData["limit"] : 50;
					string[] types = (string)aData?["type"] == "Friends" ? new[] { "friends" }
						: new[] { "friends", "city", "country", "world", "city_hall_of_fame", "country_hall_of_fame", "world_hall_of_fame" };
					var list = new JArray();
					foreach (string type in types)
					{
						bool hallOfFame = type.EndsWith("_hall_of_fame");
						Func<User, long> score = u => hallOfFame ? u.Highscore : u.Score(r);
						// No Facebook friend graph is at hand, so every player of the game counts as a friend.
						var players = _users.Where(u => hallOfFame ? u.scores.Count > 0 : u.scores.ContainsKey(r)).Where(u =>
							type.StartsWith("city") ? u.city != null && u.city == aUser.city
							: type.StartsWith("country") ? u.country != null && u.country == aUser.country
							: true);
						list.Add(new JObject { { "type", type }, { "previous", previous },
							{ "list", new JArray(players.OrderByDescending(score).Take(limit).Select(u => UserJson(u, r))) } });
					}
					return new JObject { { "list", list } };
				}
				case "score":
				{
					long r = aData?["round_id"] != null ? (long)aData["round_id"] : round;
					long score = (long)aData["score"];
					if (score > aUser.Score(r))
						aUser.scores[r] = score;
					aUser.level = Math.Max(aUser.level, aData?["level"] != null ? (int)aData["level"] : 0);
					return new JObject();
				}
				case "queue":
					foreach (JToken item in (JArray)aData["list"])
						Reply((string)item["method"], item["data"], aUser);
					return new JObject();
				case "multidata":
				{
					var list = new JArray();
					foreach (string key in ((JArray)aData).Select(k => (string)k["key"]).Distinct())
					{
						if (aUser.data.TryGetValue(key, out string value))
							list.Add(new JObject { { "key", key }, { "value", value } });
					}
					return new JObject { { "list", list } };
				}
				case "data":
					aUser.data[(string)aData["key"]] = (string)aData["value"];
					return new JObject();
				case "products":
					return new JObject { { "list", new JArray(new JObject {
						{ "product", PRODUCT }, { "amount_complimentary", 0 },
						{ "amount_bought", aUser.bought.TryGetValue(PRODUCT, out int bought) ? bought : 0 },
						{ "soft_price", 0 }, { "hard_price", 0 } }) } };
				case "bundles":
					return new JObject { { "list", new JArray(Bundles.Select(b => new JObject {
						{ "id", b.id }, { "title", b.amount + " crystals" }, { "description", b.amount + " crystals" },
						{ "price", b.price }, { "currency", "USD" }, { "provider", "store" },
						{ "products", new JArray(new JObject { { "product", PRODUCT }, { "amount", b.amount } }) } })) } };
				case "purchase":
				{
					if (!AllowPurchases)
						throw new Refusal(PURCHASE_REFUSED, "Purchase not paid");
					string id = (string)aData["bundle_id"];
					if (id == null && aData["data"] != null)
					{
						string productId = (string)JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String((string)aData["data"])))["productId"];
						id = productId.Substring(productId.LastIndexOf('.') + 1);
					}
					var bundle = Bundles.FirstOrDefault(b => b.id == id);
					if (bundle.id == null)
						throw new Refusal(PURCHASE_REFUSED, "Unknown bundle " + id);
					aUser.bought[PRODUCT] = (aUser.bought.TryGetValue(PRODUCT, out int had) ? had : 0) + bundle.amount;
					return new JObject { { "ok", true } };
				}
				case "apprequest":
				{
					string context = (string)aData["context"];
					var to = aData["to"] as JArray ?? new JArray();
					return new JObject { { "message", context }, { "title", context }, { "data", context },
						{ "to", to }, { "filters", to.Count == 0 ? new JArray("app_non_users") : new JArray() } };
				}
				case "feed":
					return Feed(aData);
				case "log":
					Logs.Add(new JObject { { "user", aUser?.id }, { "message", aData?["message"] }, { "type", aData?["type"] }, { "data", aData?["data"] } });
					return new JObject();
				default: // a method inside a queue or an include that the server does not know
					throw new Refusal(UNKNOWN_METHOD, "Unknown method " + aMethod);
			}
		}

		static DateTimeOffset Now
		{
			get { return DateTimeOffset.UtcNow + ClockShift; }
		}

		static bool Flag(JToken aData, string aName)
		{
			return aData is JObject && aData[aName] != null && (bool)aData[aName];
		}

		static JObject UserJson(User aUser, long aRound)
		{
			Func<long, int> rank = r => _users.Count(u => u.Score(r) > aUser.Score(r)) + 1;
			return new JObject {
				{ "id", aUser.id }, { "first_name", "Player" }, { "last_name", aUser.id.ToString() }, { "foreign_id", aUser.id.ToString() },
				{ "picture", string.Format("http://127.0.0.1:{0}/pictures/{1}.png", _port, aUser.id) },
				{ "gender", aUser.gender }, { "city", aUser.city }, { "country", aUser.country },
				{ "created", aUser.created }, { "last_seen", aUser.lastSeen }, { "level", aUser.level },
				{ "score", aUser.Score(aRound) }, { "highscore", aUser.Highscore }, { "last_round_score", aUser.Score(aRound - 1) },
				{ "world_rank", rank(aRound) }, { "last_round_world_rank", rank(aRound - 1) }, { "consecutive_days", aUser.consecutiveDays },
				{ "achievements", new JArray() } };
		}

		static string Sha1(string aText)
		{
			byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(aText));
			return string.Concat(hash.Select(b => b.ToString("x2")));
		}
	}
}
