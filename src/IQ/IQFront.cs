/*
 * Abstract hub that owns what a client session uses: the transport, the request and authentication
 * managers, two response controllers, the Facebook, Open Graph, product and error managers, and a
 * set of data models. The constructor builds the controllers first and passes this object to every
 * manager and model, so each can reach the others through it. The transport and the request and
 * authentication managers are left for the subclass constructor, which runs after this one. The
 * many controller properties are thin lookups into iqResponseController, which creates each
 * controller on first use and reuses it afterwards.
 */
using IQ.JSON;
using System;
using System.Collections.Generic;

namespace IQ {
    public abstract class IQFront {
        public ServerIO server { get; protected set; }
        public IRequestManager requestManager { get; protected set; }

		public AuthenticationManager authenticationManager { get; protected set; }

		/// <summary>
		/// FakeRule, fakeImproveBy and fakeImproveChips are public settings that this class only
		/// stores.
		/// </summary>
		public enum FakeRules {
			NOTHING,
			LOSE_WITH_STRAIGHT,
			IMPROVE_FRIENDS,
			IMPROVE_CITY,
			IMPROVE_COUNTRY,
			IMPROVE_WORLD,
		}

		public FakeRules FakeRule;
		public int fakeImproveBy = 2;
		public long fakeImproveChips = 0;
		public Dictionary<string,string> canvasParameters = new Dictionary<string, string>();

        public IFacebookManager facebookManager { get; private set; }
        public OpenGraphManager openGraphManager { get; private set; }
        public IProductManager productManager { get; private set; }
        public ErrorManager errorManager { get; private set; }

		/// <summary>
		/// iqResponseController finds controllers by lowercased full type name, while
		/// aservResponseController is asked by plain command name, as in aservUserController below.
		/// </summary>
		public IQResponseController iqResponseController { get; private set; }
		public AServResponseController aservResponseController { get; private set; }

		public AchievementModel achievementsModel { get; private set; }
		public AuthenticationModel authenticationModel { get; private set; }
		public BundleModel bundleModel { get; private set; }
		public CityModel cityModel { get; private set; }
		/// <summary>
		/// Each previous model is a second instance of the same class, built and reset alongside
		/// the current one.
		/// </summary>
		public CityModel previousCityModel { get; private set; }
		public CountriesModel countriesModel { get; private set; }
		public CountriesModel previousCountriesModel { get; private set; }
		public DataModel dataModel { get; private set; }
		public IConfigModel configModel { get; set; }
		public GiftModel giftModel { get; private set; }
		public PlayersModel playersModel { get; private set; }
		public ProductsModel productsModel { get; private set; }
		public RewardModel rewardModel { get; private set; }
		public ScoreModel scoreModel { get; private set; }
		public ScoreModel previousScoreModel { get; private set; }
		public StatsModel statsModel { get; private set; }
		public StatsModel previousStatsModel { get; private set; }
		public TimeModel timeModel { get; private set; }

		/// <summary>
		/// Every read repeats the lookup: it builds the lowercased full type name, e.g.
		/// "iq.iqacceptgiftcontroller", and returns the cached instance, creating it with this
		/// front on first access. A message whose method is "acceptgift" maps to the same key, so
		/// replies and these properties share one instance.
		/// </summary>
		public IQAcceptGiftController acceptGiftController { 
			get {
				return iqResponseController.GetController<IQAcceptGiftController>();
			}
		}
		public IQAchievementsController achievementsController { 
			get {
				return iqResponseController.GetController<IQAchievementsController>();
			}
		}
		public IQApprequestController apprequestController { 
			get {
				return iqResponseController.GetController<IQApprequestController>();
			}
		}
		public IQAuthController authController { 
			get {
				return iqResponseController.GetController<IQAuthController>();
			}
		}
		public IQAwardAchievementController awardAchievementController { 
			get {
				return iqResponseController.GetController<IQAwardAchievementController>();
			}
		}
		public IQAwardLevelController awardLevelController { 
			get {
				return iqResponseController.GetController<IQAwardLevelController>();
			}
		}
		public IQBuddyListFullController buddyListFullController { 
			get {
				return iqResponseController.GetController<IQBuddyListFullController>();
			}
		}
		public IQBuddyRemoveController buddyRemoveController { 
			get {
				return iqResponseController.GetController<IQBuddyRemoveController>();
			}
		}
		public IQBuddyRequestController buddyRequestController { 
			get {
				return iqResponseController.GetController<IQBuddyRequestController>();
			}
		}
		public IQBundlesController bundlesController { 
			get {
				return iqResponseController.GetController<IQBundlesController>();
			}
		}
		public IQCitiesController citiesController { 
			get {
				return iqResponseController.GetController<IQCitiesController>();
			}
		}
		public IQConfigController configController { 
			get {
				return iqResponseController.GetController<IQConfigController>();
			}
		}
		public IQConsumeController consumeController { 
			get {
				return iqResponseController.GetController<IQConsumeController>();
			}
		}
		public IQCountriesController countriesController { 
			get {
				return iqResponseController.GetController<IQCountriesController>();
			}
		}
		public IQDataController dataController { 
			get {
				return iqResponseController.GetController<IQDataController>();
			}
		}
		public IQErrorController errorController { 
			get {
				return iqResponseController.GetController<IQErrorController>();
			}
		}
		public IQFeedController feedController { 
			get {
				return iqResponseController.GetController<IQFeedController>();
			}
		}
		public IQFriendsController friendsController { 
			get {
				return iqResponseController.GetController<IQFriendsController>();
			}
		}
		public IQGiftListController giftListController { 
			get {
				return iqResponseController.GetController<IQGiftListController>();
			}
		}
		public IQGiftRecipientsController giftRecipientsController { 
			get {
				return iqResponseController.GetController<IQGiftRecipientsController>();
			}
		}
		public IQLogController logController { 
			get {
				return iqResponseController.GetController<IQLogController>();
			}
		}
		public IQMessagesController messagesController { 
			get {
				return iqResponseController.GetController<IQMessagesController>();
			}
		}
		public IQProductsController productsController { 
			get {
				return iqResponseController.GetController<IQProductsController>();
			}
		}
		public IQPurchaseController purchaseController { 
			get {
				return iqResponseController.GetController<IQPurchaseController>();
			}
		}
		public IQQueueController queueController { 
			get {
				return iqResponseController.GetController<IQQueueController>();
			}
		}
		public IQRewardsController rewardsController { 
			get {
				return iqResponseController.GetController<IQRewardsController>();
			}
		}
		public IQScoreController scoreController { 
			get {
				return iqResponseController.GetController<IQScoreController>();
			}
		}
		public IQScoresController scoresController { 
			get {
				return iqResponseController.GetController<IQScoresController>();
			}
		}
		public IQSendGiftController sendGiftController { 
			get {
				return iqResponseController.GetController<IQSendGiftController>();
			}
		}
		public IQStatsController statsController { 
			get {
				return iqResponseController.GetController<IQStatsController>();
			}
		}
		public IQTimeController timeController { 
			get {
				return iqResponseController.GetController<IQTimeController>();
			}
		}
		public IQUserController userController { 
			get {
				return iqResponseController.GetController<IQUserController>();
			}
		}
		/// <summary>
		/// Looked up by the command name "user"; the "as" cast yields null if the registered
		/// controller is not an AServUserController.
		/// </summary>
		public AServUserController aservUserController {
			get {
				return aservResponseController.GetController("user") as AServUserController;
			}
		}

        /// <summary>
        /// iqResponseController is asked first, and on a hit it is asked twice. On a miss it logs
        /// an "Unknown method type" warning every call, since misses are not cached, and the
        /// request then falls back to aservResponseController.
        /// </summary>
        public T GetController<T>() where T : IServerController {
			return (iqResponseController.GetController<T>() != null) ? iqResponseController.GetController<T>() : aservResponseController.GetController<T>();
        }

		private void HandleConfigInitReady(bool aSuccess) {
			if(!aSuccess)
				throw new Exception("Can't load configs. Can't continue");
		}

        /// <summary>
        /// server, requestManager and authenticationManager are still null after this constructor;
        /// MakeRequest and Disconnect rely on a subclass having set server.
        /// </summary>
        public IQFront() {
            iqResponseController = new IQResponseController(this);
            aservResponseController = new AServResponseController(this);
			errorManager = new ErrorManager(this);

            facebookManager = FacebookManagerFactory.Create(this);
            openGraphManager = new OpenGraphManager(this);

			achievementsModel = new AchievementModel(this);
			authenticationModel = new AuthenticationModel(this);
			bundleModel = new BundleModel(this);
			cityModel = new CityModel(this);
			previousCityModel = new CityModel(this);
			countriesModel = new CountriesModel(this);
			previousCountriesModel = new CountriesModel(this);
			dataModel = new DataModel(this);
			giftModel = new GiftModel(this);
			playersModel = new PlayersModel(this);
			productsModel = new ProductsModel(this);
			rewardModel = new RewardModel(this);
			scoreModel = new ScoreModel(this);
			previousScoreModel = new ScoreModel(this);
			statsModel = new StatsModel(this);
			previousStatsModel = new StatsModel(this);
			timeModel = new TimeModel(this);

            // productManager is created last, after every model exists.
            productManager = ProductManagerFactory.Create(this);
        }

        /// <summary>
        /// Both Data overloads do nothing in this class; IQFrontHTTP overrides them.
        /// </summary>
        virtual public void MakeRequest(Data aData) {
        }

        virtual public void MakeRequest(string aMethod, Data aData) {
        }

        public virtual void MakeRequest(Message aMessage ) {
            server.MakeRequest( aMessage );
        }

        virtual public void Disconnect() {
            server.CloseConnection();
        }

		/// <summary>
		/// authenticationModel, bundleModel, dataModel and timeModel are not reset here and keep
		/// their contents.
		/// </summary>
		public virtual void Reset() {
			achievementsModel.Reset();
			cityModel.Reset();
			previousCityModel.Reset();
			countriesModel.Reset();
			previousCountriesModel.Reset();
			giftModel.Reset();
			playersModel.Reset();
			productsModel.Reset();
			rewardModel.Reset();
			scoreModel.Reset();
			previousScoreModel.Reset();
			statsModel.Reset();
			previousStatsModel.Reset();
		}
    }
}
