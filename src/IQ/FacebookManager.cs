/*
 * Wraps the Facebook Unity SDK as a single shared instance. Init starts the SDK, and when it
 * reports ready, the app link that opened the app is read into AppLink before the caller's init
 * callback runs. Feed posts and app requests first ask the IQ backend, through its response
 * controllers, for their content, then pass that answer to the SDK; app request outcomes are
 * logged back through IQLogController. Login and LoginToPublish share one pending-callback slot,
 * so only one login can be in flight. API, Action and GetMessage cover raw Graph calls and turning
 * their raw JSON into FBData types.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Text.RegularExpressions;

namespace IQ
{
	public class FacebookManager : IFacebookManager
	{
        /// <summary>
        /// Shared by both GetMessage branches: nulls are ignored, and conversion errors become
        /// warnings.
        /// </summary>
        private JsonSerializerSettings _serializerSettings;
        /// <summary>
        /// Set by the first Create call; later calls return it unchanged.
        /// </summary>
        private static FacebookManager _instance;

        /// <summary>
        /// Stored by Init and run from InitCallback after the app link lookup completes.
        /// </summary>
        private InitDelegate _initCallback;
        /// <summary>
        /// Non-null while a login is pending; Login and LoginToPublish refuse to start while it is
        /// set, and OnLoginCallback clears it.
        /// </summary>
        private Action _loginCallback;
        private Action _logoutCallback;

		/// <summary>
		/// List with possible parameter keys of app links. 
		/// Beware that there can be multiple keys for the same app link.
		/// For instance, "target_url", "targeturl" and "al_applink_data[target_url]" can be checked against a target url.
		/// </summary>
		public IDictionary<string, string> AppLink { get; private set; }

		public bool IsInitialized { get { return FB.IsInitialized; } }
		public bool IsLoggedIn { get { return FB.IsLoggedIn; } }
		/// <summary>
		/// Empty string, not null, when there is no current token.
		/// </summary>
		public string AccessToken { get { return Facebook.Unity.AccessToken.CurrentAccessToken == null ? string.Empty : Facebook.Unity.AccessToken.CurrentAccessToken.TokenString; } }
		public IEnumerable<string> Permissions { get { return Facebook.Unity.AccessToken.CurrentAccessToken == null ? new List<string>() : Facebook.Unity.AccessToken.CurrentAccessToken.Permissions; } }

		/// <summary>
		/// Backend front end used to reach the feed, apprequest and log controllers.
		/// </summary>
		private IQFront IQ { get; set; }

		private FacebookManager(IQFront aIQ)
		{
            IQ = aIQ;
			AppLink = new Dictionary<string, string>();
            _serializerSettings = new JsonSerializerSettings();
            _serializerSettings.NullValueHandling = NullValueHandling.Ignore;
            // Marking the error handled lets deserialization continue; the failing member keeps
            // its default value and only a warning is logged.
            _serializerSettings.Error = delegate (object sender, ErrorEventArgs e) { NDF.Debug.LogWarning(string.Format("Error converting value of {0}.{1}. Verify that value is properly assigned. Continuing with default value.", e.CurrentObject, e.ErrorContext.Member), NDF.Debug.cat.FACEBOOK); e.ErrorContext.Handled = true; return; };
		}

		/// <summary>
		/// Only the first call's aIQ is kept; a second call logs a warning and returns the existing
		/// instance, ignoring its argument.
		/// </summary>
		public static IFacebookManager Create(IQFront aIQ)
		{
			if (_instance != null)
			{
				NDF.Debug.LogWarning("Trying to create multiple FacebookManagers", NDF.Debug.cat.UNKNOWN);
				return _instance;
			}
			_instance = new FacebookManager(aIQ);
			return _instance;
		}

		/**
         * @aTo List with recipients (facebook user id)
         */
		public void PublishFeed(string aContext, List<int> aTo = null)
		{
			// When logged out, nothing is requested and no callback fires.
			if (!IsLoggedIn)
			{
				NDF.Debug.LogWarning("Can't publish feed when user is not logged in to Facebook", NDF.Debug.cat.FACEBOOK);
				return;
			}

            // Ask the API for a callback
            IQ.iqResponseController.GetController<IQFeedController>().RequestFeed(aContext, aTo, OnFeedCallback);
		}

        /// <summary>
        /// Runs when the backend answers the feed request; link and picture must be absolute URIs,
        /// because new Uri throws otherwise.
        /// </summary>
        private void OnFeedCallback(JSON.IQFeedResponse aResponse)
        {
            FB.ShareLink(
                contentURL: new Uri(aResponse.link),
                contentTitle: aResponse.caption,
                contentDescription: aResponse.description,
                photoURL: new Uri(aResponse.picture)
            );
        }

		/// <summary>
		/// Asks the backend for the request content for aContext; OnApprequestCallback then builds
		/// and sends the SDK request. Returns without any callback when logged out.
		/// </summary>
		public void ApprequestByContext(string aContext, FacebookDelegate<IAppRequestResult> aCallback = null, List<string> aTo = null)
		{
			if (!IsLoggedIn)
			{
				NDF.Debug.LogWarning("Can't send apprequest when user is not logged in to Facebook", NDF.Debug.cat.FACEBOOK);
				return;
			}

			// Kept as strings for the callback, so these recipients still reach
			// OnApprequestCallback even when they are not sent numerically.
			string[] _to = aTo == null ? new string[0] : aTo.ToArray();
			int lFirstTo;
            // Numeric mode needs every id to parse as an int. The Select below then parses every
            // id.
            bool isNumeric = aTo != null && aTo.Count > 0 && aTo.All(to => int.TryParse(to, out lFirstTo));

			// Lambda-callback
			Action<JSON.IQApprequestResponse> lApprequestCallback = delegate (JSON.IQApprequestResponse aApprequestResponse) {
				OnApprequestCallback(aApprequestResponse, aCallback, _to);
			};

            // Example: ["12","34"] sends [12, 34]. ["12","abc"], or an id above int.MaxValue such
            // as "10000000000", sends null instead, while _to still carries both strings.
            if (isNumeric) 
            {
                List<int> lTo = ((IEnumerable<string>)_to).Select (delegate(string to) {
                    return int.Parse(to);
                }).ToList();

                IQ.iqResponseController.GetController<IQApprequestController>().RequestApprequest(aContext, lTo, lApprequestCallback);
            }
            else 
            {
                IQ.iqResponseController.GetController<IQApprequestController>().RequestApprequest(aContext, null, lApprequestCallback);
            }
		}

        /// <summary>
        /// Turns the backend answer into one of the two AppRequest overloads: the action/object
        /// form when action_type is set, otherwise the filter form.
        /// </summary>
        private void OnApprequestCallback(JSON.IQApprequestResponse aResponse, FacebookDelegate<IAppRequestResult> aCallback, string[] aTo = null)
        {
            if ((!string.IsNullOrEmpty(aResponse.action_type) && string.IsNullOrEmpty(aResponse.object_id)) ||
                (string.IsNullOrEmpty(aResponse.action_type) && !string.IsNullOrEmpty(aResponse.object_id)))
            {
                // Only a warning; the request is still sent with whichever of the two is present.
                NDF.Debug.LogWarningFormat("Both action_type and object_id must be set (response: {0}).", NDF.Debug.cat.FACEBOOK, aResponse);
            }

			// 1.) Build filter
			List<object> filters = new List<object>();
            if (aResponse.filters != null)
                filters.AddRange(aResponse.filters);
			
			// 2.) Build "to"
			List<string> to = new List<string>();
            // Response recipients win, and aTo is used only when the response lists none. Example:
            // response to [5] with aTo ["7"] gives ["5"]; an empty response to with aTo ["7"]
            // gives ["7"].
            if (aResponse.to != null)
                to.AddRange(aResponse.to.Select(t => t.ToString()));

            if (aResponse.to == null || aResponse.to.Length == 0)
            {
                if (aTo != null)
                    to.AddRange(aTo);
            }

            // Send
            if (!string.IsNullOrEmpty(aResponse.action_type))
            {
                OGActionType action_type = OGActionType.SEND;
                try
                {
                    // Case-insensitive, so "send" matches SEND.
                    action_type = (OGActionType)Enum.Parse(typeof(OGActionType), aResponse.action_type, true);
                }
                catch
                {
                    NDF.Debug.LogErrorFormat("Unknown action type, ignoring appreqeust (action type: {0})", NDF.Debug.cat.FACEBOOK, aResponse.action_type);
                    // An unknown action type drops the request entirely, and aCallback is never
                    // called.
                    return;
                }
                // An empty recipient list is passed on as null.
                AppRequest(aResponse.message, action_type, aResponse.object_id, to.Count == 0 ? null : to.ToArray(), aResponse.data, aResponse.title, aCallback);
            }
            else
            {
                // The filter form sends no exclude ids and no recipient cap.
                AppRequest(aResponse.message, to.Count == 0 ? null : to.ToArray(), filters, null, null, aResponse.data, aResponse.title, aCallback);
            }
        }

        /// <summary>
        /// Action/object form. Logs the call, then wraps aCallback so each outcome is also reported
        /// to the backend log before aCallback receives the raw result.
        /// </summary>
        public void AppRequest (string aMessage, OGActionType aActionType, string aObjectId, string[] aTo, string aData = "", string aTitle = "", FacebookDelegate<IAppRequestResult> aCallback = null)
        {
            NDF.Debug.Log(string.Format("--> (FB.Apprequest): message: {0}, actionType: {1}, objectId: {2}, to: {3}, data: {4}, title: {5}", aMessage, aActionType, aObjectId ?? string.Empty, aTo == null ? string.Empty : string.Join(",", aTo), aData, aTitle), NDF.Debug.cat.FACEBOOK);

            FacebookDelegate<IAppRequestResult> callback = (IAppRequestResult result) =>
            {
                if (result != null)
                {
                    if (!string.IsNullOrEmpty(result.RawResult))
                    {
                        NDF.Debug.LogFormat("FacebookManager.LoggingCallback: Logging facebook AppRequest to IQ Layer so that we can reference it later (data: {0})", NDF.Debug.cat.FACEBOOK, result.RawResult);
                    }

                    // A cancel or an error is logged as a cancel, carrying aData for context.
                    if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        // Log cancel
                        JSON.IQLogFacebookCancelData lLogData = new JSON.IQLogFacebookCancelData("apprequest", aData);
                        IQ.GetController<IQLogController>().Log("Canceled sending Facebook AppRequest", JSON.IQLogRequest.Type.Facebook_Cancel, lLogData);
                    }
                    else if (!string.IsNullOrEmpty(result.RequestID) && result.To != null)
                    {
                        // RequestID and every recipient must parse as ulong; ulong.Parse throws on
                        // anything else.
                        JSON.IQLogFacebookApprequestData lLogData = new JSON.IQLogFacebookApprequestData(ulong.Parse(result.RequestID), result.To.Select(toStr => ulong.Parse(toStr)).ToArray(), aMessage);
                        IQ.GetController<IQLogController>().Log(string.Format("Successfully sent Facebook AppRequest to {0}", lLogData), JSON.IQLogRequest.Type.Facebook_Apprequest, lLogData);
                    }
                    else
                    {
                        NDF.Debug.LogFormat("Successfully sent Facebook AppRequest, but result doesn't contain enough data. {0}", NDF.Debug.cat.FACEBOOK, result);
                    }
                }
                // aCallback runs for every outcome, including a null result.
                if (aCallback != null)
                {
                    aCallback(result);
                }
            };

            FB.AppRequest(aMessage, aActionType, aObjectId, aTo, aData, aTitle, callback);
        }

		/// <summary>
		/// Filter form of the request; its wrapped callback logs outcomes the same way as the
		/// action/object overload.
		/// </summary>
		public void AppRequest (string aMessage, string[] aTo = null, List<object> aFilters = null, string[] aExcludeIds = null, int? aMaxRecipients = null, string aData = "", string aTitle = "", FacebookDelegate<IAppRequestResult> aCallback = null)
		{
            // A missing aMaxRecipients is logged as 0 but passed on as null.
            NDF.Debug.Log(string.Format("--> (FB.Apprequest): message: {0}, to: {1}, filters: {2}, excludeIds: {3}, maxRecipients: {4}, data: {5}, title: {6}", aMessage, aTo == null ? string.Empty : string.Join(",", aTo), aFilters == null ? string.Empty : string.Join(",",aFilters.Select(o => o.ToString()).ToArray()), aExcludeIds == null ? string.Empty : string.Join(",", aExcludeIds), !aMaxRecipients.HasValue ? 0 : aMaxRecipients, aData, aTitle), NDF.Debug.cat.FACEBOOK);

            FacebookDelegate<IAppRequestResult> callback = (IAppRequestResult result) =>
            {
                if (result != null)
                {
                    if (!string.IsNullOrEmpty(result.RawResult))
                    {
                        NDF.Debug.LogFormat("FacebookManager.LoggingCallback: Logging facebook AppRequest to IQ Layer so that we can reference it later (data: {0})", NDF.Debug.cat.FACEBOOK, result.RawResult);
                    }

                    if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                    {
                        // Log cancel
                        JSON.IQLogFacebookCancelData lLogData = new JSON.IQLogFacebookCancelData("apprequest", aData);
                        IQ.GetController<IQLogController>().Log("Canceled sending Facebook AppRequest", JSON.IQLogRequest.Type.Facebook_Cancel, lLogData);
                    }
                    else if (!string.IsNullOrEmpty(result.RequestID) && result.To != null)
                    {
                        JSON.IQLogFacebookApprequestData lLogData = new JSON.IQLogFacebookApprequestData(ulong.Parse(result.RequestID), result.To.Select(toStr => ulong.Parse(toStr)).ToArray(), aMessage);
                        IQ.GetController<IQLogController>().Log(string.Format("Successfully sent Facebook AppRequest to {0}", lLogData), JSON.IQLogRequest.Type.Facebook_Apprequest, lLogData);
                    }
                    else
                    {
                        NDF.Debug.LogFormat("Successfully sent Facebook AppRequest, but result doesn't contain enough data. {0}", NDF.Debug.cat.FACEBOOK, result);
                    }
                }
                if (aCallback != null)
                {
                    aCallback(result);
                }
            };

			FB.AppRequest(aMessage, aTo, aFilters, aExcludeIds, aMaxRecipients, aData, aTitle, callback);
		}

        public void Action(string aAction, IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null)
        {
            NDF.Debug.Log("Sending OpenGraph action: " + aAction, NDF.Debug.cat.FACEBOOK);

            // Example: APP_NAMESPACE "mygame" and aAction "win" give "me/mygame:win", which is
            // then posted through API.
            string path = string.Format("me/{0}:{1}", Config.APP_NAMESPACE, aAction);

			API(path, "post", aParameters, aCallback);
        }

		public void Init(string aAppId, InitDelegate aInitCallback)
		{
			NDF.Debug.Log("Init (Facebook SDK): " + aAppId, NDF.Debug.cat.FACEBOOK);
            _initCallback = aInitCallback;
			InitDelegate initCallback = new InitDelegate(InitCallback);
			// InitCallback runs once the SDK is ready; the locale is fixed to en_US.
			FB.Init(aAppId, true, true, true, false, true, null, "en_US", null, initCallback);
		}

		public void InitCallback()
		{
			NDF.Debug.Log("Callback from Facebook SDK: InitCallback", NDF.Debug.cat.FACEBOOK);
			FB.ActivateApp();

			GetAppLink(delegate (IAppLinkResult result) {
				if (result != null && !string.IsNullOrEmpty(result.Url))
				{
					// new Uri needs an absolute URL here.
					Uri uri = new Uri(result.Url);
					// AppLink gets the URL's query pairs first, then every entry of the result
					// dictionary, with values stored as strings; a key seen again takes the later
					// value.
					foreach (var param in ParseQueryString(uri.Query) ?? new Dictionary<string, string>())
					{
						AppLink[param.Key] = param.Value.ToString();
					}
					// Values accumulate across calls, because AppLink is never cleared.
					foreach (var param in result.ResultDictionary)
					{
						AppLink[param.Key] = param.Value.ToString();
					}
				}
                // Runs whether or not a link was found; Init must have been called first so that
                // this is set.
                _initCallback();
			});
		}

        public void Login(Action aLoginCallback)
        {
			NDF.Debug.LogFormat("Login to Facebook (FB.LogInWithReadPermissions: {0})", NDF.Debug.cat.FACEBOOK, Config.APP_READ_SCOPE);
            // Throws to the caller instead of queuing a second login.
            if (_loginCallback != null)
            {
                throw new Exception("Can't handle multiple Facebook logins simultaneously");
            }
            // Stored on the shared instance, which OnLoginCallback reads back.
            _instance._loginCallback = aLoginCallback;
			Loom.QueueOnMainThread(delegate() {
				// Split on commas without trimming: "public_profile,email" gives two entries,
				// while "a, b" keeps the space in " b".
				string[] permissions = Config.APP_READ_SCOPE.Split(",".ToCharArray());
                FB.LogInWithReadPermissions(permissions, OnLoginCallback);
			});
        }

        public void LoginToPublish(Action aLoginCallback)
        {
            NDF.Debug.LogFormat("Login to Facebook (FB.LogInWithPublishPermissions: {0})", NDF.Debug.cat.FACEBOOK, Config.APP_PUBLISH_SCOPE);
            if (_loginCallback != null)
            {
                throw new Exception("Can't handle multiple Facebook logins simultaneously");
            }
            _instance._loginCallback = aLoginCallback;
            Loom.QueueOnMainThread(delegate() {
                string[] permissions = Config.APP_PUBLISH_SCOPE.Split(",".ToCharArray());
                FB.LogInWithPublishPermissions(permissions, OnLoginCallback);
            });
        }

        /// <summary>
        /// Handles both login kinds; on failure it also clears the saved dev_accesstoken
        /// preference.
        /// </summary>
        private void OnLoginCallback(ILoginResult result)
        {
            if (FB.IsLoggedIn)
            {
                NDF.Debug.Log("Successfully logged in to Facebook", NDF.Debug.cat.FACEBOOK);
            }
            else
            {
                NDF.Debug.LogWarning("Could not login to Facebook", NDF.Debug.cat.FACEBOOK);
                PlayerPrefs.SetString("dev_accesstoken", string.Empty);
                PlayerPrefs.Save();
            }
            // The slot is cleared before the callback runs, so the callback may start another
            // login without hitting the pending-login exception.
            Action loginCallback = _instance._loginCallback;
			_instance._loginCallback = null;
            loginCallback();
        }
			
		/// <summary>
		/// Logout from Facebook
		/// </summary>
		public void Logout()
		{
			NDF.Debug.Log("Logout (Facebook SDK)", NDF.Debug.cat.FACEBOOK);
			// Deferred through Loom, like the login calls.
			Loom.QueueOnMainThread(delegate() {
				FB.LogOut();
			});
		}

		/// <summary>
		/// Calls the Facebook Graph API. FB.API is NOT a blocking call.
		/// </summary>
		/// <param name="aPath">The Facebook API path</param>
		/// <param name="method">HTTP method (GET/POST)</param>
		/// <param name="aParameters">HTTP query parameters and body. The method will determine where the parameters will be set.</param>
		/// <param name="aCallback">The optional callback that receives the result.</param>
		public void API(string aPath, string method = "get", IDictionary<string, string> aParameters = null, FacebookDelegate<IGraphResult> aCallback = null)
		{
			// A null dictionary becomes an empty one, and an empty one is passed to FB.API as
			// null.
			IDictionary<string, string> parameters = aParameters == null ? new Dictionary<string, string>() : aParameters;
            NDF.Debug.LogFormat("FB.API {0} {1} ({2})", NDF.Debug.cat.FACEBOOK, method, aPath, parameters.Count > 0 ? string.Join(", ", parameters.Select(x => x.Key + ": " + x.Value).ToArray()) : "no params");
            // Only the exact lowercase "post" selects POST; any other value, including "POST",
            // sends GET.
            FB.API(aPath, method == "post" ? HttpMethod.POST : HttpMethod.GET, aCallback, parameters.Count > 0 ? parameters : null);
        }

		/// <summary>
		/// If the result has an error, the raw JSON becomes an FBErrorResponse whatever T is, so
		/// callers must check the type or IsError before treating the result as T.
		/// </summary>
		public FBData GetMessage<T>(IResult aResult) where T : FBData
        {
			if (aResult.Error != null)
			{
				return JsonConvert.DeserializeObject(aResult.RawResult, typeof(FBErrorResponse), _serializerSettings) as FBErrorResponse;
			}
			return JsonConvert.DeserializeObject(aResult.RawResult, typeof(T), _serializerSettings) as T;            
		}
		
		/// <summary>
		/// Gets the app link that opened the app
		/// Can be useful to identify which user opened the app, wether he opened the app from a gift (appRequest) or any other type of message that uses FB.AppLinkId as targetUrl.
		/// </summary>
		/// <param name="aCallback">Callback.</param>
		public void GetAppLink(FacebookDelegate<IAppLinkResult> aCallback)
		{
			// Thin pass-through; InitCallback uses it to fill AppLink.
			FB.GetAppLink(aCallback);
		}

		/// <summary>
		/// Parses the query string to a dictionary string-string
		/// </summary>
		/// <returns>The query parameters.</returns>
		private IDictionary<string, string> ParseQueryString(string queryString)
		{
			// "?a=1&b" gives a → "1" and b → "". The leading "?" is excluded, values are not
			// unescaped, and a repeated name keeps its first value.
			return Regex.Matches(queryString, "([^?=&]+)(=([^&]*))?").Cast<Match>().GroupBy(x => x.Groups[1].Value).ToDictionary(g => g.Key, g => g.First().Groups[3].Value);
		}
	}
}
