// Stand-in for the Facebook Unity SDK's FB class (Facebook.Unity, old 10-argument Init): init, login, graph, app requests, app link, share and Canvas.Pay answered in-process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);

	public enum HttpMethod { GET, POST }

	public enum OGActionType { SEND, ASKFOR, TURN }

	public static class FacebookSettings
	{
		public static int SelectedAppIndex { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		internal AccessToken(string tokenString, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			Permissions = permissions;
		}
	}

	public static class FB
	{
		private static string _appId;
		private static long _lastId = 1000000000;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		internal static string NextId()
		{
			return (++_lastId).ToString();
		}

		public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
			string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
		{
			// Only appId and onInitComplete are used, and the callback runs synchronously; the
			// SDK's other options and onHideUnity are ignored here.
			_appId = appId;
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void ActivateApp()
		{
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			LogIn(permissions, callback);
		}

		/// <summary>The player accepts: the token holds the permissions granted before plus the asked ones.</summary>
		private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			// Unlike the SDK, login here shows no dialog and never fails or is cancelled.
			IEnumerable<string> granted = AccessToken.CurrentAccessToken == null ? new string[0] : AccessToken.CurrentAccessToken.Permissions;
			List<string> all = granted.Union(permissions ?? new string[0]).Where(p => p.Length > 0).ToList();
			string token = string.Format("standin-{0}-{1}", _appId, string.Join(".", all));
			AccessToken.CurrentAccessToken = new AccessToken(token, all);
			if (callback != null)
				callback(new StandInResult(new Dictionary<string, object> { { "access_token", token }, { "granted_permissions", all } }));
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>Answers with a new object id plus the fields sent.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			// With no callback nothing happens here, whereas the SDK still sends the Graph
			// request.
			if (callback == null)
				return;
			if (!IsLoggedIn)
			{
				callback(StandInResult.Failed("An active access token must be used to query " + query));
				return;
			}
			Dictionary<string, object> data = new Dictionary<string, object> { { "id", NextId() } };
			if (formData != null)
				foreach (KeyValuePair<string, string> pair in formData)
					data[pair.Key] = pair.Value;
			callback(new StandInResult(data));
		}

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
			string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(to, callback);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
			IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
			FacebookDelegate<IAppRequestResult> callback = null)
		{
			SendRequest(to, callback);
		}

		/// <summary>The request goes to the recipients given.</summary>
		private static void SendRequest(IEnumerable<string> to, FacebookDelegate<IAppRequestResult> callback)
		{
			if (callback == null)
				return;
			List<string> recipients = to == null ? new List<string>() : to.ToList();
			string id = NextId();
			StandInResult result = new StandInResult(new Dictionary<string, object> { { "request", id }, { "to", recipients } });
			result.RequestID = id;
			result.To = recipients;
			callback(result);
		}

		/// <summary>The stand-in app is never opened from a link.</summary>
		public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
		{
			StandInResult result = new StandInResult(null);
			result.Url = string.Empty;
			callback(result);
		}

		public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL)
		{
			// Only prints to the console; the SDK opens a share dialog.
			Console.WriteLine("FB.ShareLink: {0} ({1})", contentURL, contentTitle);
		}

		public static class Canvas
		{
			/// <summary>Test-only: the next Pay is paid. Nothing in the game or host sets it.</summary>
			public static bool NextPurchaseSucceeds;

			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax,
				string requestId, string pricepointId, string testCurrency, FacebookDelegate<IPayResult> callback)
			{
				// Unlike the SDK, which opens a payment dialog, this fails with code 402 unless
				// NextPurchaseSucceeds was set, and every call clears it.
				bool paid = NextPurchaseSucceeds;
				NextPurchaseSucceeds = false;
				if (callback == null)
					return;
				if (!paid)
				{
					string error = System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object> {
						{ "code", 402 },
						{ "body", new Dictionary<string, object> { { "error", new Dictionary<string, object> {
							{ "message", "Payment not completed for " + product }, { "type", "PaymentError" }, { "code", 402 } } } } } });
					callback(StandInResult.Failed(error));
					return;
				}
				callback(new StandInResult(new Dictionary<string, object> {
					{ "callback_id", NextId() },
					{ "response", new Dictionary<string, object> {
						{ "payment_id", long.Parse(NextId()) }, { "quantity", quantity.ToString() }, { "status", "completed" }, { "product", product } } } }));
			}
		}
	}
}
