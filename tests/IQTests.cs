/*
 * Each test gets a fresh instance: the constructor resets the engine and points the client at the
 * loopback server started for that instance, and Dispose stops it. A test starts client work
 * through IQF, subscribes to the model or manager event that reports the outcome, and then runs
 * frames with Pump until that event or a state check holds. It removes its handlers once done.
 * SetOnline and the offline tests stop and restart the server on the same port, so the client's
 * configured address stays valid throughout.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using BriraVel;
using Facebook.Unity;
using IQ;
using IQ.JSON;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Server = IQServer.Server;

// The server client's jobs through IQFrontHTTP as the game joins it (IQLogic), against the server
// stand-in started in this process on a free loopback port.
[Collection("Engine")]
public class IQTests : IDisposable
{
	/// <summary>
	/// Server.Start picks the free port. Restarting later with Server.Start(Port) reuses it,
	/// because Config.APIDOMAIN was built from this value.
	/// </summary>
	readonly int Port = Server.Start();

	/// <summary>
	/// Looked up through the singleton on every use rather than kept in a field, so each test
	/// reaches the client that TestReset.Run left in place.
	/// </summary>
	static IQFrontHTTP IQF { get { return IQLogic.GetInstance().IQF; } }

	public IQTests()
	{
		TestReset.Run();
		Config.PROTOCOL = "http";
		// Every client call now goes to this instance's loopback server over plain HTTP.
		Config.APIDOMAIN = "127.0.0.1:" + Port;
	}

	public void Dispose()
	{
		// xUnit disposes the instance after each test, even a failed one, so no server outlives
		// its test.
		Server.Stop();
	}

	// Runs frames until done() holds. The replies arrive on other threads and the client's
	// timeouts are game time (the connection check gives up after 5 s), so game time may not run
	// ahead of the wall clock: a slow answer is not taken for a server gone offline.
	static void Pump(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		double game = 0;
		while (!done())
		{
			// The 60 s wall-clock cap turns a server that never answers into a failed assertion
			// instead of an endless loop.
			Assert.True(watch.Elapsed.TotalSeconds < 60, "timed out waiting for the server");
			EngineHost.Frame();
			game += EngineHost.FrameStep;
			// Suppose FrameStep were 0.05 and 120 ms had passed after the third frame. Then game
			// is 0.15 and the sleep is 30 ms. If the wall clock is already ahead, Math.Max keeps
			// the sleep at 1 ms, so game time catches up but never overtakes.
			Thread.Sleep(Math.Max(1, (int)(game * 1000 - watch.ElapsedMilliseconds)));
		}
	}

	static void LogInToFacebook()
	{
		bool ready = false;
		if (!IQF.facebookManager.IsInitialized)
		{
			// Init is started only when the manager is not yet initialized, and Pump waits for its
			// callback before Login is tried.
			IQF.facebookManager.Init(Config.APP_ID, () => ready = true);
			Pump(() => ready);
		}
		// The flag is reused for the login step. If the user is already logged in, the Pump below
		// returns at once; otherwise it waits for Login's callback.
		ready = IQF.facebookManager.IsLoggedIn;
		if (!ready)
			IQF.facebookManager.Login(() => ready = true);
		Pump(() => ready);
	}

	// What IQLogic asks for with "auth".
	static List<IQSingleMessage> AuthIncludes()
	{
		return new List<IQSingleMessage> {
			new IQSingleMessage("user", new IQUserRequest()),
			new IQSingleMessage("stats", new IQUserRequest()),
			new IQSingleMessage("config", new IQConfigRequest()),
			new IQSingleMessage("countries", new IQCountriesRequest()),
			new IQSingleMessage("cities", new IQCitiesRequest())
		};
	}

	// Authenticates and returns the event's value.
	static bool Authenticate()
	{
		// Nullable, so that "no event yet" stays distinct from a false result while Pump waits.
		bool? result = null;
		AuthenticationModel.AuthenticatedDelegate handler = a => result = a;
		IQF.authenticationModel.AuthenticatedEvent += handler;
		IQF.authenticationManager.Authenticate(false, AuthIncludes());
		Pump(() => result.HasValue);
		// Unsubscribed so that this closure is not called by later authentications in the same
		// test.
		IQF.authenticationModel.AuthenticatedEvent -= handler;
		return result.Value;
	}

	static void SignIn()
	{
		LogInToFacebook();
		// An existing session is reused. Authentication runs only when there is no session or no
		// own user yet, and a refused one fails the test here.
		if (!IQF.authenticationModel.Authenticated || IQF.playersModel.GetOwnUser() == null)
			Assert.True(Authenticate());
	}

	// Reloads the leaderboards until the own player's score reaches aScore.
	static void WaitForOwnScore(long aScore)
	{
		bool pending = false;
		// pending is cleared only when the world scores change, so the list is judged only after
		// the last request has been answered.
		ScoreModel.ChangedDelegate handler = t => { if (t == ScoreModel.ScoreType.WORLD) pending = false; };
		IQF.scoreModel.ChangedEvent += handler;
		Pump(() => {
			// Done only when the world list contains the own user and that user's score equals
			// aScore. Otherwise another scores request is sent, and the loop waits again.
			if (!pending && IQF.scoreModel.GetWorldScores() != null && IQF.scoreModel.GetWorldScores().Contains(IQF.playersModel.GetOwnUser()) && IQF.playersModel.GetOwnUser().Score == aScore)
				return true;
			if (!pending)
			{
				pending = true;
				IQF.MakeRequest(new IQSingleMessageHTTPRequest("scores", new IQScoresRequest(false, IQScoresRequest.ScoreType.All, 50, false)));
			}
			return false;
		});
		IQF.scoreModel.ChangedEvent -= handler;
	}

	[Fact]
	public void TimeSyncGivesTheServerTime()
	{
		bool synced = false;
		TimeModel.ChangedDelegate handler = () => synced = true;
		IQF.timeModel.ChangedEvent += handler;
		TimeManager.StartSyncing();
		TimeManager.SyncTime();
		// Both must hold: the model's change event and the manager reporting Loaded.
		Pump(() => synced && TimeManager.Loaded);
		IQF.timeModel.ChangedEvent -= handler;

		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The synced time may lag the test's clock by up to 5 s but may not be ahead of it.
		Assert.InRange(IQF.timeModel.UnixTime, now - 5, now);
	}

	[Fact]
	public void RefusedAccessTokenSignsOutAndAsksForANewOne()
	{
		LogInToFacebook();
		// Logged out, the client has no valid token to offer, so the server refuses the
		// authentication.
		IQF.facebookManager.Logout();
		Pump(() => !IQF.facebookManager.IsLoggedIn);
		int asked = 0;
		AuthenticationManager.InvalidAccessTokenDelegate handler = () => asked++;
		IQF.authenticationManager.InvalidAccessTokenEvent += handler;

		Assert.False(Authenticate());
		IQF.authenticationManager.InvalidAccessTokenEvent -= handler;

		// The refusal must raise exactly one request for a new token, not one per retry.
		Assert.Equal(1, asked);
		Assert.False(IQF.authenticationModel.Authenticated);
	}

	[Fact]
	public void SavedDataComesBackOnLoad()
	{
		SignIn();
		// Fresh GUID stamps make sure that a value saved by an earlier run cannot satisfy the
		// checks.
		string inventory = "{\"stamp\":\"" + Guid.NewGuid() + "\"}";
		string common = "{\"stamp\":\"" + Guid.NewGuid() + "\"}";
		// As Profile saves: one call, the other keys riding along as includes.
		IQF.MakeRequest(new IQSingleMessageHTTPRequest("data", new IQDataSaveRequest("BRIRAVEL::INVENTORY", inventory)),
			new List<IQSingleMessage> { new IQSingleMessage("data", new IQDataSaveRequest("BRIRAVEL::COMMONDATA", common)) });

		Dictionary<string, string> loaded = null;
		bool pending = false;
		DataModel.ChangedDelegate handler = v => { loaded = v; pending = false; };
		IQF.dataModel.ChangedEvent += handler;
		Pump(() => {
			string value;
			// Loading is repeated until the inventory stamp is back. The common value is then
			// checked from that same load, which shows that the key sent as an include was saved
			// too.
			if (!pending && loaded != null && loaded.TryGetValue("BRIRAVEL::INVENTORY", out value) && value == inventory)
				return true;
			if (!pending)
			{
				pending = true;
				IQF.dataController.LoadData(new[] { "BRIRAVEL::INVENTORY", "BRIRAVEL::COMMONDATA", "BRIRAVEL::OPTIONS" });
			}
			return false;
		});
		IQF.dataModel.ChangedEvent -= handler;

		Assert.Equal(common, loaded["BRIRAVEL::COMMONDATA"]);
	}

	[Fact]
	public void ScoreQueuedOfflineIsSentWhenTheConnectionReturns()
	{
		SignIn();
		// The test waits until connected first, so that stopping the server below is a change the
		// checker reports.
		Pump(() => ConnectionChecker.Instance.IsConnected);
		// 50 above the current score, so the new score differs from what the server already holds.
		int score = (int)IQF.playersModel.GetOwnUser().Score + 50;
		bool flushed = false;
		IQQueueController.HandleQueueSuccess handler = r => flushed = true;
		IQF.queueController.QueueSuccessEvent += handler;

		Server.Stop();
		// Each change is checked at once rather than at the next regular check, 20 s on.
		ConnectionChecker.Instance.CheckConnection();
		Pump(() => !IQF.server.IsOnline);
		// The server is known to be offline here, so the score goes into the queue instead of
		// being sent.
		IQF.scoreController.SubmitScore(score, 2, "Offline", null, 10);
		Server.Start(Port);
		ConnectionChecker.Instance.CheckConnection();
		// Both the server coming back and a successful queue flush must be seen, since either can
		// come first.
		Pump(() => IQF.server.IsOnline && flushed);
		IQF.queueController.QueueSuccessEvent -= handler;

		// The score must now be on the server's leaderboard.
		WaitForOwnScore(score);
	}

	[Fact]
	public void ActionQueuedWhileTheQueueIsSentGoesWithTheNextOne()
	{
		SignIn();
		Pump(() => ConnectionChecker.Instance.IsConnected);
		// The queued score - 1 is flushed first. The higher score added during that flush must
		// also arrive, and WaitForOwnScore(score) checks that it did.
		int score = (int)IQF.playersModel.GetOwnUser().Score + 50;
		int flushed = 0;
		IQQueueController.HandleQueueSuccess handler = r => flushed++;
		IQF.queueController.QueueSuccessEvent += handler;

		SetOnline(false);
		IQF.scoreController.SubmitScore(score - 1, 2, "Offline", null, 10);
		SetOnline(true);
		// The queue call is on its way.
		IQF.requestManager.AddToQueue(new IQSingleMessageHTTPRequest("score", new IQScoreRequest { score = score, level = 2, round_id = IQF.authenticationModel.RoundID }));
		// The first flush carries only the score - 1 queued while offline.
		Pump(() => flushed == 1);
		SetOnline(false);
		// Going offline and back makes the client flush again. The second flush must carry the
		// score added while the first one was in flight.
		SetOnline(true);
		Pump(() => flushed == 2);
		IQF.queueController.QueueSuccessEvent -= handler;

		WaitForOwnScore(score);
	}

	// Each change is checked at once rather than at the next regular check, 20 s on.
	void SetOnline(bool aOnline)
	{
		if (aOnline)
			Server.Start(Port);
		else
			Server.Stop();
		ConnectionChecker.Instance.CheckConnection();
		Pump(() => IQF.server.IsOnline == aOnline);
	}

	[Fact]
	public void RetryAfterAQuickFailureWaitsItsOwnTimeout()
	{
		Server.Stop();
		// The first check is turned away at once; the retry gets no answer.
		var listener = new TcpListener(System.Net.IPAddress.Loopback, Port);
		listener.Start();
		var held = new List<TcpClient>();
		Task.Run(() => {
			using (TcpClient first = listener.AcceptTcpClient())
			{
				first.GetStream().Read(new byte[4096]);
				// The first check gets a 503 and a closed connection, so it fails quickly.
				first.GetStream().Write(System.Text.Encoding.ASCII.GetBytes("HTTP/1.1 503 Down\r\nContent-Length: 0\r\nConnection: close\r\n\r\n"));
			}
			// Every later connection is accepted and kept in the list with no reply, so the retry
			// can only end by timing out.
			while (true)
				held.Add(listener.AcceptTcpClient());
		});
		ConnectionChecker.Instance.CheckConnection();
		// Seven seconds of game time, past the retry's 5 s timeout, so the retry has failed by the
		// time of the check.
		float until = Time.time + 7;
		Pump(() => Time.time > until);
		listener.Stop();

		// Three failed checks mean offline: the retry's runs out 5 s after it started.
		Assert.True(ConnectionChecker.Instance.IsConnected);
	}

	[Fact]
	public void StorePaidPurchaseIsRefusedUnlessTheServerAcceptsIt()
	{
		var manager = (ProductManager)IQF.productManager;
		int ready = 0;
		ProductManager.ReadyForBillingHandler onReady = () => ready++;
		manager.ReadyForBillingEvent += onReady;
		SignIn();
		// The store starts a moment after the client; then it is told the server's bundles.
		Pump(() => ready > 0);
		// The ready count from the client's start is recorded, so the Pump below waits for a later
		// ready that follows the bundles.
		int started = ready;
		// Bundles are built from the known products, so the products come first.
		IQF.MakeRequest(new IQSingleMessageHTTPRequest("products", new IQProductsRequest()));
		Pump(() => IQF.productsModel.products != null);
		IQF.MakeRequest(new IQSingleMessageHTTPRequest("bundles", new IQBundlesRequest()));
		Pump(() => IQF.bundleModel.GetBundle("crystals_m") != null && ready > started);
		manager.ReadyForBillingEvent -= onReady;
		int failed = 0, succeeded = 0;
		ProductManager.PurchaseFailedHandler onFailed = (e, s) => failed++;
		ProductManager.PurchaseSuccessHandler onSuccess = (b, s) => succeeded++;
		manager.PurchaseFailedEvent += onFailed;
		manager.PurchaseSuccessEvent += onSuccess;
		// The bundle's product, taken from the products list.
		Bundle.BundleProductInfo crystals = IQF.bundleModel.GetBundle("crystals_m").products[0];
		int before = IQF.productsModel.GetAmountBought(crystals.product.name);

		// The store reports success but the server does not accept the purchase yet, so exactly
		// one failure must be raised.
		UnityPurchasing.NextPurchaseSucceeds = true;
		IQF.productManager.PurchaseProduct(IQF.bundleModel.GetBundle("crystals_m"), "test");
		Pump(() => failed == 1);
		Assert.Equal(0, succeeded);

		// Now the server accepts it. Success also requires the bought amount to grow by the bundle
		// product's amount.
		Server.AllowPurchases = true;
		UnityPurchasing.NextPurchaseSucceeds = true;
		IQF.productManager.PurchaseProduct(IQF.bundleModel.GetBundle("crystals_m"), "test");
		Pump(() => succeeded == 1 && IQF.productsModel.GetAmountBought(crystals.product.name) == before + crystals.amount);
		manager.PurchaseFailedEvent -= onFailed;
		manager.PurchaseSuccessEvent -= onSuccess;
		// The accepted purchase must not have raised a second failure.
		Assert.Equal(1, failed);
	}

	[Fact]
	public void AppRequestIsSentAndLogged()
	{
		SignIn();
		IAppRequestResult result = null;
		IQF.facebookManager.ApprequestByContext("CHALLENGE", r => result = r, new List<string> { "7" });
		// The request counts as sent only when the server has logged a Facebook_Apprequest entry
		// whose request_id matches the result's.
		Pump(() => result != null && Server.ReceivedLogs().Any(l => (string)l["type"] == "Facebook_Apprequest" && l["data"]["request_id"].ToString() == result.RequestID));

		Assert.Equal(new[] { "7" }, result.To);
	}

	[Fact]
	public void AppRequestSentFromTheLastOnesCallbackIsSent()
	{
		SignIn();
		IAppRequestResult result = null;
		// JSON data, and an id past the int range.
		IQF.facebookManager.ApprequestByContext("CHALLENGE", r =>
			IQF.facebookManager.ApprequestByContext("{\"level\":3}", r2 => result = r2, new List<string> { "7", "10000000000" }), new List<string> { "7" });
		Pump(() => result != null);

		Assert.Equal(new[] { "7", "10000000000" }, result.To);
	}

	[Fact]
	public void FeedAskedFromTheLastOnesCallbackArrives()
	{
		SignIn();
		IQFeedResponse next = null;
		var feed = IQF.iqResponseController.GetController<IQFeedController>();
		// As with app requests, the second feed request is made from within the first one's
		// callback.
		feed.RequestFeed("ACHIEVEMENT_ALLIN_1", null, r => feed.RequestFeed("ACHIEVEMENT_ALLIN_2", null, r2 => next = r2));
		Pump(() => next != null);

		Assert.EndsWith("ACHIEVEMENT_ALLIN_2", next.link);
	}

	[Fact]
	public void FriendsHallOfFameIsByAllTimeScore()
	{
		// week has the higher weekly score (9 against 5), but ever has the higher all-time score
		// (90 against 10). ever coming first shows that the order follows alltimescore.
		var week = new Player(1) { Score = 9, alltimescore = 10 };
		var ever = new Player(2) { Score = 5, alltimescore = 90 };
		IQF.scoreModel.SetFriendScores(new List<Player> { week, ever }, false);

		Assert.Equal(new[] { ever, week }, IQF.scoreModel.GetFriendHOFScores());
	}

	[Fact]
	public void KnownPlayerAddedAsFriendIsAFriend()
	{
		Player player = IQF.playersModel.AddPlayer(new IQUserResponse { id = 42 }, false, PlayersModel.DataType.IQUser);
		IQF.playersModel.AddFriend(42);

		// Same reference: adding a friend by ID reuses the known player instead of creating a new
		// one.
		Assert.Same(player, IQF.playersModel.GetFriendByID(42));
	}

	[Fact]
	public void AchievementsWithOneIdAreOneKey()
	{
		// Two separate objects with id 3 collapse to one set entry, so equality and hashing go by
		// id.
		Assert.Single(new HashSet<IQ.Achievement> { new IQ.Achievement { id = 3 }, new IQ.Achievement { id = 3 } });
	}

	[Fact]
	public void ExpiredSessionIsReauthedAndTheCallResent()
	{
		SignIn();
		string salt = IQF.authenticationModel.Salt;
		bool products = false;
		ProductsModel.ChangedDelegate handler = () => products = true;
		IQF.productsModel.ChangedEvent += handler;

		// The session held by the client is now stale, so the products call must lead to a new
		// authentication and a resend.
		Server.ExpireSessions();
		IQF.MakeRequest("products", new IQProductsRequest());
		Pump(() => products);
		IQF.productsModel.ChangedEvent -= handler;

		// A changed salt shows that a new authentication took place.
		Assert.NotEqual(salt, IQF.authenticationModel.Salt);
		Assert.True(IQF.authenticationModel.Authenticated);
	}

	[Fact]
	public void DisconnectResetsTheModels()
	{
		SignIn();
		Assert.NotNull(IQF.playersModel.GetOwnUser());

		IQLogic.GetInstance().Disconnect();
		// Disconnect also logs out of Facebook. Waiting for that gives the models time to be
		// cleared.
		Pump(() => !IQF.facebookManager.IsLoggedIn);

		Assert.False(IQF.authenticationModel.Authenticated);
		Assert.Null(IQF.playersModel.GetOwnUser());
	}
}
