using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using IQ;
using MyGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using VELRATO;
using Xunit;
using Server = IQServer.Server;

// The server client's socket front (IQFrontAServ) and its sample (MyGame/IQExample), against the
// server stand-in's /aserv WebSocket started in this process on a free loopback port.
[Collection("Engine")]
public class AServTests : IDisposable
{
	readonly int Port = Server.Start();
	readonly StringWriter _text = new StringWriter();
	readonly TextWriter _log;
	readonly TextWriter _console = Console.Out;
	readonly TextWriter _engineLog = EngineHost.LogOut;

	public AServTests()
	{
		TestReset.Run();
		Config.PROTOCOL = "http";
		Config.APIDOMAIN = "127.0.0.1:" + Port;
		// The game's log and the Facebook stand-in's console lines, read by the tests.
		_log = TextWriter.Synchronized(_text);
		EngineHost.LogOut = _log;
		Console.SetOut(_log);
	}

	public void Dispose()
	{
		Console.SetOut(_console);
		EngineHost.LogOut = _engineLog;
		Facebook.Unity.FB.LogOut();
		Server.Stop();
		EngineHost.Reset();
	}

	string Log
	{
		get { lock (_log) return _text.ToString(); }
	}

	static void Pump(Func<bool> done)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!done())
		{
			Assert.True(watch.Elapsed.TotalSeconds < 30, "timed out waiting for the server");
			EngineHost.Frame();
			Thread.Sleep(2);
		}
	}

	// The player signs in to Facebook, which gives the access token the login sends.
	static void LogInToFacebook()
	{
		Facebook.Unity.FB.LogInWithReadPermissions(new[] { "public_profile" }, null);
	}

	static IQFrontAServ LoggedIn()
	{
		var front = new IQFrontAServ();
		LogInToFacebook();
		front.authenticationManager.Authenticate();
		Pump(() => front.authenticationModel.Authenticated);
		return front;
	}

	[Fact]
	public void FrontLogsInAndGetsTheTime()
	{
		IQFrontAServ front = LoggedIn();
		front.GetController<IQTimeController>().Time();
		Pump(() => front.timeModel.UnixTime > 0);
		Assert.InRange(front.timeModel.UnixTime, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 60, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 60);
	}

	// Without a Facebook token the server refuses the login, and the model says so.
	[Fact]
	public void LoginWithoutTokenIsRefused()
	{
		Facebook.Unity.FB.LogOut();
		var front = new IQFrontAServ();
		bool? result = null;
		front.authenticationModel.AuthenticatedEvent += a => result = a;
		front.authenticationManager.Authenticate();
		Pump(() => result != null);
		Assert.False(result.Value);
	}

	static T Field<T>(IQExample example, string name)
	{
		return (T)typeof(IQExample).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(example);
	}

	static void Press(KeyCode key)
	{
		Input.HostKey(key);
		EngineHost.Frame();
		EngineHost.Frame();
	}

	[Fact]
	public void SampleKeysDriveBothFronts()
	{
		Sample.Register();
		SceneManager.LoadScene(Sample.Name);
		IQExample example = null;
		Pump(() => (example = UnityEngine.Object.FindObjectOfType<IQExample>()) != null && Field<IQFrontAServ>(example, "IQAserv") != null);
		var aserv = Field<IQFrontAServ>(example, "IQAserv");
		var http = Field<IQFrontHTTP>(example, "IQHTTP");
		Pump(() => aserv.server.IsOnline);

		// T: the HTTP front asks the server for the time.
		Press(KeyCode.T);
		Pump(() => http.timeModel.UnixTime > 0);

		// B: the socket login with the token of the player signed in on the device; the server then
		// sends the player's own data.
		Press(KeyCode.B);
		Pump(() => aserv.authenticationModel.Authenticated && aserv.playersModel.playersCurrent.Count > 0);

		// F: a random current player, whose picture goes to the face sprite.
		Press(KeyCode.F);
		Pump(() => Log.Contains("Random player: Player"));

		// G: the server's feed for the achievement is shared (the Facebook manager asks through the
		// first front made, the HTTP one, which signs in again as the socket login renewed the session).
		Press(KeyCode.G);
		Pump(() => Log.Contains("FB.ShareLink: http://127.0.0.1:" + Port + "/feed/ACHIEVEMENT_ALLIN_1"));

		// A: the purchase call is refused as unpaid.
		int refused = 0;
		bool paid = false;
		aserv.purchaseController.PurchaseFailedEvent += (method, code, message, original) => refused = code;
		aserv.purchaseController.PurchaseEvent += () => paid = true;
		Press(KeyCode.A);
		Pump(() => refused != 0);
		Assert.Equal(Server.PURCHASE_REFUSED, refused);

		// P: the store is asked for "chips_s_a", which nobody sells; nothing is bought.
		bool bought = false;
		((ProductManager)aserv.productManager).PurchaseSuccessEvent += (bundle, source) => bought = true;
		Press(KeyCode.P);
		EngineHost.Run(1);
		Assert.False(bought);
		Assert.False(paid);
		Assert.DoesNotContain("Exception", Log);
	}

	[Fact]
	public void FacebookReplyIsReadAsAMessage()
	{
		FBMessage message = new FBResponseConverter().GetMessage("{\"path\":\"me\",\"data\":{\"error_message\":\"denied\"}}");

		Assert.Equal("me", message.path);
		Assert.True(message.data.IsError);
	}
}
