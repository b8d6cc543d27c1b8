/*
 * Sets up and owns one shared IQFrontHTTP client that ties the game to Facebook login and a
 * backend service. The constructor writes static Config values and registers the response
 * controllers. Init then requests offline product data and wires the token and login handlers.
 * Connect readies the Facebook SDK, checks read permissions, logs in and raises LoginReady, which
 * sends an authentication batch. HandleAuthenticatedEvent either releases the loading blocks on
 * failure, or requests scores, products and bundles, grants a first-connect reward or resubmits a
 * saved score, and loads saved data keys; OnError unwinds handlers and blocks on a backend error.
 */
namespace BriraVel {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Facebook.Unity;
	using IQ;
	using IQ.JSON;
	using UnityEngine;
	using UnityEngine.SceneManagement;

	public class IQLogic {
		/// <summary>
		/// Built lazily by GetInstance and cleared by Destroy, so the next GetInstance after
		/// Destroy builds a fresh client and re-runs all constructor setup.
		/// </summary>
		private static IQLogic _instance;
		private IQFrontHTTP _iqf;
		
		public IQLogic() {
			Config.GAME_NAME = "briravel";
			
			Debug.Log("Version: RELEASE");
			Config.APP_ID = "YOUR_FACEBOOK_APP_ID";
			Config.APP_NAMESPACE = "briravel";
			FacebookSettings.SelectedAppIndex = 0;
			
			Debug.Log("API DOMAIN: " + Config.APIDOMAIN);
			Debug.Log("STATIC DOMAIN: " + Config.STATICDOMAIN);

			Config.BUNDLE_PREFIX = "com.cyvator.briravel.";
			
			// HandleFBInitReady splits this comma-separated list and checks each entry against the
			// granted Facebook permissions.
			Config.APP_READ_SCOPE = "user_friends,user_location,email";
			Config.APP_PUBLISH_SCOPE = string.Empty;
			
			_iqf = new IQFrontHTTP();
			BriraVelIQConfigModel configModel = new BriraVelIQConfigModel(_iqf);
			// The config model holds the client and the client holds the model, so the two refer
			// to each other.
			_iqf.configModel = configModel;

			// Each call is made only for its effect on the response controller; the returned value
			// is discarded.
			_iqf.iqResponseController.GetController("iq.iqerrorcontroller");
			_iqf.iqResponseController.GetController("iq.iqauthcontroller");
			_iqf.iqResponseController.GetController("iq.iqpurchasecontroller");
			_iqf.iqResponseController.GetController("iq.iqqueuecontroller");
			_iqf.iqResponseController.GetController("iq.iqcountriescontroller");
			_iqf.iqResponseController.GetController("iq.iqcitiescontroller");
			_iqf.iqResponseController.GetController("iq.iqachievementscontroller");
			_iqf.iqResponseController.GetController("iq.iqusercontroller");
			_iqf.iqResponseController.GetController("iq.iqproductscontroller");
			_iqf.iqResponseController.GetController("iq.iqbundlescontroller");
			_iqf.iqResponseController.GetController("iq.iqrewardscontroller");
			_iqf.iqResponseController.GetController("iq.iqstatscontroller");
			_iqf.iqResponseController.GetController("iq.iqconfigcontroller");
			_iqf.iqResponseController.GetController("iq.iqscorecontroller");
			_iqf.iqResponseController.GetController("iq.iqscorescontroller");
			_iqf.iqResponseController.GetController("iq.iqdatacontroller");

		}

		public event Action LoginReady;
		
		public static IQLogic GetInstance() {
			if (_instance == null)
				_instance = new IQLogic();
			return _instance;
		}

		/// <summary>
		/// Goes through GetInstance, so reading IQF on any IQLogic object yields the shared
		/// instance's client, not that object's own field.
		/// </summary>
		public IQFrontHTTP IQF {
			get {
				return GetInstance()._iqf;
			}
		}
		
		public void Init(bool connect = false) {
			
			// Get info on the in game items				
			List<string> offlineProducts = new List<string> {
				InGameShopItems.crystals_xxxxs.ToString(),
				InGameShopItems.crystals_xxxs.ToString(),
				InGameShopItems.crystals_xxs.ToString(),
				InGameShopItems.crystals_xs.ToString(),
				InGameShopItems.crystals_s.ToString(),
				InGameShopItems.crystals_m.ToString(),
				InGameShopItems.crystals_l.ToString(),
				InGameShopItems.crystals_xl.ToString()
			};
			NDF.Debug.LogFormat("Requesting 'offline' product information for {0}", string.Join(", ", offlineProducts.ToArray()));
			IProductManager prodManager = IQF.productManager;
			// The request is queued onto the main thread through Loom with a 0.1 delay; the lambda
			// captures the local manager and list.
			Loom.QueueOnMainThread(() => { prodManager.RequestProductData(offlineProducts); }, 0.1f);
			
			// An invalid token starts the relogin path in HandleInvalidAccessTokenEvent, and
			// LoginReady, raised from HandleFBLoginReady, leads on to backend authentication.
			IQF.authenticationManager.InvalidAccessTokenEvent += HandleInvalidAccessTokenEvent;
			LoginReady += HandleAuthLoginReady;
			
			// With connect false only the SDK is initialised, with an empty callback, so no login
			// happens until Connect is called.
			if (connect)
				Connect();
			else
				IQF.facebookManager.Init(Config.APP_ID, () => { });
		}

		public void Connect() {
			NDF.Debug.Log("Connecting to Facebook", NDF.Debug.cat.Facebook);
			// If the SDK is not ready, HandleFBInitReady runs as the Init callback; otherwise it
			// runs at once.
			if (!IQF.facebookManager.IsInitialized) {
				IQF.facebookManager.Init(Config.APP_ID, HandleFBInitReady);
				return;
			}
			HandleFBInitReady();
		}

		/// <summary>
		/// Besides logging out and resetting the client, this clears the stored flag that
		/// HandleAuthenticatedEvent sets after a successful login.
		/// </summary>
		public void Disconnect() {
			IQF.facebookManager.Logout();
			IQF.authenticationModel.Authenticated = false;
			IQF.Disconnect();
			IQF.Reset();
			PlayerPrefsPlus.SetBool("BRIRAVEL::YESPLEASECONNECTOFB", false);
			
			AnalyticsWrapper.Custom("FacebookConnectionEvent", false, AnalyticsWrapper.Param("status", "disconnected"));
		}

		public static void Destroy() {
			_instance = null;
		}
		
		
		private int _FBLoginRetries = 0;
		private int _FBLoginRetryLimit = 3;
		
		/// <summary>
		/// The counter rises before the checks. While logged in with a limit of 3, events 1 and 2
		/// query /me, event 3 forces a fresh login, and later events do nothing. When logged out,
		/// every event logs in.
		/// </summary>
		private void HandleInvalidAccessTokenEvent() {
			_FBLoginRetries++;
			if (!IQF.facebookManager.IsLoggedIn)
				IQF.facebookManager.Login(HandleAuthLoginReady);
			else if (_FBLoginRetries < _FBLoginRetryLimit) {
				IQF.facebookManager.API("/me", "get", null, (IGraphResult result) => { HandleAuthLoginReady(); });
			}
			else if (_FBLoginRetries == _FBLoginRetryLimit)
				IQF.facebookManager.Login(HandleAuthLoginReady);
		}
		
		private void HandleFBInitReady() {
			string[] readPermissions = Config.APP_READ_SCOPE.Split(",".ToCharArray());
			bool allPermissionsGranted = true;
			// allPermissionsGranted becomes false as soon as any read permission is not granted. With
			// three scopes, one missing is enough.
			for(int i = 0; i < readPermissions.Length; i++) {
				if(!IQF.facebookManager.Permissions.Contains(readPermissions[i])) {
					allPermissionsGranted = false;
					break;
				}
			}
			// Logged out: log in. Logged in but missing a scope: log in again to ask, only once,
			// as remembered by the stored flag. Otherwise go straight on to LoginReady.
			if(!IQF.facebookManager.IsLoggedIn)
				IQF.facebookManager.Login(HandleFBLoginReady);
			else if(!allPermissionsGranted && !PlayerPrefsPlus.GetBool("BRIRAVEL::FACEBOOKPERMISSIONSASKED", false)) {
				PlayerPrefsPlus.SetBool("BRIRAVEL::FACEBOOKPERMISSIONSASKED", true);
				IQF.facebookManager.Login(HandleFBLoginReady);
			}
			else
				HandleFBLoginReady();
		}
		
		private void HandleFBLoginReady() {
			// The null check covers the case of no subscribers, which would otherwise throw on
			// invoke.
			if(LoginReady != null)
				LoginReady();
		}
		
		private void HandleAuthLoginReady() {
			// Without an access token nothing is sent. The two handlers added below are removed
			// again in HandleAuthenticatedEvent.
			if(String.IsNullOrEmpty(IQF.facebookManager.AccessToken))
				return;
			IQF.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
			IQF.errorManager.ErrorEvent += OnError;

			if (SceneManager.GetActiveScene().name == SceneDefinitions.Bootstrap.ToString()) {
				// an horrible way to not play an animation when
				// transitioning to credits from Bootstrap, but
				// I don't think it worth refactoring atm.
				LoadingScreen.__DO_NOT_TOUCH_BLOCK = true;
			} else {
				BlockerManager.Activate("Default");
			}

			Loom.QueueOnMainThread(() => {
				// The batch asks for user, stats, config, countries and cities responses; the
				// stats entry reuses IQUserRequest.
				List<IQSingleMessage> authResponseMessages = new List<IQSingleMessage> {
					new IQSingleMessage("user", new IQUserRequest()),
					new IQSingleMessage("stats", new IQUserRequest()),
					new IQSingleMessage("config", new IQConfigRequest()),
					new IQSingleMessage("countries", new IQCountriesRequest()),
					new IQSingleMessage("cities", new IQCitiesRequest())
				};
				IQF.authenticationManager.Authenticate(false, authResponseMessages);
			}, 0.1f);
		}
		
		private void HandleAuthenticatedEvent(bool authenticated) {
			// Unsubscribed first so each authentication attempt is handled once; OnError is added
			// back further down only on success.
			IQF.authenticationModel.AuthenticatedEvent -= HandleAuthenticatedEvent;
			IQF.errorManager.ErrorEvent -= OnError;
			
			// Failure releases whichever block HandleAuthLoginReady set, the Bootstrap flag or the
			// default blocker.
			if (authenticated == false) {
				BlockerManager.Deactivate();
				LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
			} else {
				PlayerPrefsPlus.SetBool("BRIRAVEL::YESPLEASECONNECTOFB", true);
				
				// Get all-scores and friends-scores
				IQF.MakeRequest(new IQSingleMessageHTTPRequest("scores", new IQScoresRequest(false, IQScoresRequest.ScoreType.All, 50, false)));
				// This request differs from the one above only in its first argument, true instead
				// of false; both ask for 50 entries.
				IQF.MakeRequest(new IQSingleMessageHTTPRequest("scores", new IQScoresRequest(true, IQScoresRequest.ScoreType.All, 50, false)));
				// Get products and bundles
				IQF.MakeRequest(new IQSingleMessageHTTPRequest("products", new IQProductsRequest()));		
				IQF.MakeRequest(new IQSingleMessageHTTPRequest("bundles", new IQBundlesRequest()));
				
				// Add in-game wallet to our Facebook wallet on first login
				NDF.Debug.Log("## BBIQLogic::authenticationModel.Created: " + IQF.authenticationModel.Created);
				// For a newly created account the reward is granted and the method returns before
				// any score submission or data load.
				if (IQF.authenticationModel.Created == true) {
					
					Profile.GetInventory().AddCurrency(DataManager.GetWeeklyChallengeData().FacebookFirstConnectReward);
					Profile.GetInstance().SaveProfile();
					// Releases the blocks that the data load below would release.
					BlockerManager.Deactivate();
					LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
					return;
					
				} else {
					// If there was a score set to save then save it
					int currentWave = WeeklyChallengeHelper.GetSavedCurrentWave();
					int savedScoreForWave = WeeklyChallengeHelper.GetSavedScoreForWave(currentWave);
					// Both values must be positive, so for example wave 0 or a saved score of 0
					// skips the submission.
					if (currentWave > 0 && savedScoreForWave > 0) {
						List<IQSingleMessage> scoreResponseMessages = new List<IQSingleMessage> {
							new IQSingleMessage("user", new IQUserRequest())
						};
						IQF.scoreController.SubmitScore(savedScoreForWave, currentWave, "Facebook login", null, 0, scoreResponseMessages);
					}
				}
				
				// Profile receives data-model changes produced by the LoadData call below; OnError
				// removes this handler.
				IQF.dataModel.ChangedEvent += Profile.GetInstance().OnDataModelUpdate;
						
				IQF.errorManager.ErrorEvent += OnError;
				
				
				IQF.dataController.LoadData(new string[] { "BRIRAVEL::ACHIEVEMENTS", "BRIRAVEL::OPTIONS", "BRIRAVEL::INVENTORY", "BRIRAVEL::WEAPONPROGRESS", "BRIRAVEL::COMMONDATA" });
			}

		}
		
		/// <summary>
		/// Drops the data-model and error handlers, disconnects the client and releases both the
		/// Bootstrap flag and the default blocker, whichever path set them.
		/// </summary>
		public void OnError(string aMethod, int aErrorCode, string aErrorMessage) {
			IQF.dataModel.ChangedEvent -= Profile.GetInstance().OnDataModelUpdate;
			IQF.errorManager.ErrorEvent -= OnError;
			
			IQF.Disconnect();
			BlockerManager.Deactivate();
			LoadingScreen.__DO_NOT_TOUCH_BLOCK = false;
		}
	}
}
