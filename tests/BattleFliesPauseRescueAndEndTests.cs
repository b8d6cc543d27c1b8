using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BriraVel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Boots the game once (host settings, server stand-in, scene builders, prefab table) to the lobby;
// each test then loads the Battle scene as the lobby's Play does.
public class BattleSceneGame : IDisposable
{
	readonly string _save = Path.Combine(Path.GetTempPath(), "BattleFliesPauseRescueAndEndTests-" + Guid.NewGuid().ToString("N"));
	readonly IDisposable _server;

	public BattleSceneGame()
	{
		TestReset.Run();
		_server = MetaGame.Start(_save);
		Until(() => SceneManager.GetActiveScene().name == "Meta" && Profile.Loaded, true);
	}

	public void Dispose()
	{
		_server.Dispose();
		Profile.ReloadGame();
		EngineHost.Reset();
		Directory.Delete(_save, true);
	}

	/// <summary>
	/// Frames until done holds: within seconds of game time, or paced (while the server or the
	/// download answers) within 30 s of wall-clock time.
	/// </summary>
	public static void Until(Func<bool> done, bool paced = false, float seconds = 30)
	{
		Stopwatch clock = Stopwatch.StartNew();
		float game = 0;
		while (!done())
		{
			Assert.True(paced ? clock.Elapsed.TotalSeconds < 30 : game < seconds, "timed out");
			EngineHost.Frame();
			game += EngineHost.FrameStep;
			if (paced)
				Thread.Sleep(1);
		}
	}

	public static GameController Game { get { return GameController.Instance; } }

	/// <summary>Loads the Battle scene; with tutorial false the first-battle lesson counts as shown.</summary>
	public void Battle(bool tutorial = false, bool start = true, bool flyIntro = false, bool weaponDock = false)
	{
		var introduced = Profile.GetCommonData().IntroducedFlies;
		introduced.Clear();
		if (!flyIntro)
			introduced.AddRange(DataManager.GetFlyData().Keys);
		PlayerPrefsPlus.SetBool("BRIRAVEL::TUTORIAL::BATTLE", tutorial);
		PlayerPrefsPlus.SetBool("BRIRAVEL::TUTORIAL::WEAPONDOCK", weaponDock);
		EngineHost.Exceptions.Clear();
		BriraVelSystem.BBProgress = 0;
		// A lesson another test left unfinished leaves its statics set; a new process starts clear.
		BriraVelSystem.Hide = false;
		typeof(BattleTutorialIntro).GetProperty("Running").SetValue(null, false);
		GameController old = Game;
		SceneManager.LoadScene("Battle");
		Until(() => Game != null && Game != old && Game.IsInitialized);
		StopNests();
		if (start && !tutorial)
		{
			Assert.True(new Commands(false) { Out = TextWriter.Null }.Tap("PlayButton"));
			Until(() => Game.GameState == GameController.State.RUNNING && Game.WCController.WaveIndex >= 0 && !Game.FlySpawner.Paused && Game.Player.RealBeeCount > 0);
		}
	}

	/// <summary>Keeps the background's fly nests out of the field, so only a test's own flies are there.</summary>
	public static void StopNests()
	{
		UnityEngine.Object.FindObjectsOfType<PropSpawner>().Single(s => s.name == "Nests").gameObject.SetActive(false);
	}

	/// <summary>Clears the wave's queue and the flies on screen, then spawns one fly of that type at (x, y).</summary>
	public static FlyBase Fly(string id, float x, float y)
	{
		FlySpawner spawner = Game.FlySpawner;
		spawner.ClearQueue();
		FlyBase fly = spawner.Spawn(new LevelData.FlyData { ID = id });
		fly.transform.position = new Vector3(x, y, 0);
		return fly;
	}

	public static void Frames(float seconds)
	{
		EngineHost.Run(seconds);
	}

	public static void Key(KeyCode key)
	{
		Input.HostKey(key);
		EngineHost.Frame();
		EngineHost.Frame();
	}

	public static bool PopupOpen(string id)
	{
		return Commands.Screen().Contains("popup: " + id);
	}

	/// <summary>The host's touch: press at world point (x, y) and release.</summary>
	public static void Touch(float x, float y)
	{
		new Commands(false) { Out = TextWriter.Null }.Touch(new[] { x, y });
	}

	public static bool Tap(string name)
	{
		return new Commands(false) { Out = TextWriter.Null }.Tap(name);
	}
}

[Collection("Engine")]
public class BattleFliesPauseRescueAndEndTests : IClassFixture<BattleSceneGame>
{
	readonly BattleSceneGame _game;
	static GameController Game { get { return GameController.Instance; } }

	public BattleFliesPauseRescueAndEndTests(BattleSceneGame game)
	{
		_game = game;
	}

	// A bomber's bomb goes back to its pool when it explodes; the next bomber takes it up with the
	// one health bar it had, so no bar is left following it.
	[Fact]
	public void ReusedBombKeepsOneHealthBar()
	{
		_game.Battle();
		BattleSceneGame.Fly("fly_bomber", 8, 2).Health.Kill();
		BattleSceneGame.Until(() => !UnityEngine.Object.FindObjectsOfType<ProjectileBomb>().Any(), seconds: 5);
		BattleSceneGame.Fly("fly_bomber", 8, 2);
		BattleSceneGame.Frames(0.1f);
		ProjectileBomb bomb = UnityEngine.Object.FindObjectsOfType<ProjectileBomb>().Single();
		Vector3 at = bomb.transform.position + bomb.HealthBarOffset;
		Assert.Single(UnityEngine.Object.FindObjectsOfType<HealthBar>(), h => (h.transform.position - at).magnitude < 0.5f);
	}

	// Job 11: Escape pauses (time stops, the pause popup opens); the sound toggle writes the
	// option; Resume runs again; Restart reloads the battle; Exit goes to the lobby.
	[Fact]
	public void PauseResumeAndExit()
	{
		_game.Battle();
		Input.HostKey(KeyCode.Escape);
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.Equal(GameController.State.PAUSED, Game.GameState);
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("popup: pause", Commands.Screen());
		bool sound = Profile.GetOptions().AudioFXEnabled;
		Assert.True(BattleSceneGame.Tap("SoundToggle/ToggleItem"));
		Assert.Equal(!sound, Profile.GetOptions().AudioFXEnabled);

		Assert.True(BattleSceneGame.Tap("ResumeButton"));
		EngineHost.Frame();
		Assert.Equal(GameController.State.RUNNING, Game.GameState);
		Assert.Equal(1, Time.timeScale);

		Assert.True(BattleSceneGame.Tap("PauseButton"));
		Assert.Equal(GameController.State.PAUSED, Game.GameState);
		GameController old = Game;
		Assert.True(BattleSceneGame.Tap("RestartButton"));
		BattleSceneGame.Until(() => Game != null && Game != old && Game.IsInitialized);
		Assert.Equal(GameController.State.SETUP, Game.GameState);

		Assert.True(BattleSceneGame.Tap("PlayButton"));
		BattleSceneGame.Until(() => Game.GameState == GameController.State.RUNNING);
		Assert.True(BattleSceneGame.Tap("PauseButton"));
		Assert.True(BattleSceneGame.Tap("ExitButton"));
		BattleSceneGame.Until(() => SceneManager.GetActiveScene().name == "Meta");
	}

	// Job 8: a fly touching a bee hurts it; a killed fly scores through the combo, leaves a splat,
	// and its falling corpse kills the fly below it (a drop kill); the sergeant lobs grenades.
	[Fact]
	public void FliesHurtBeesAndACorpseKillsTheFlyBelow()
	{
		_game.Battle();
		BeeBase bee = Game.Player.Bees[0];
		int beeHealth = bee.Health.Value;
		BattleSceneGame.Fly("fly_soldier", bee.transform.position.x, bee.transform.position.y);
		EngineHost.Frame();
		Assert.InRange(bee.Health.Value, beeHealth - 6, beeHealth - 4);

		FlyBase top = BattleSceneGame.Fly("fly_sergeant", 8, 3);
		FlyBase below = BattleSceneGame.Fly("fly_parasite", 8, 2);
		below.BurstVelocity = Vector2.zero;
		int score = Game.Player.Score;
		int kills = Game.FlySpawner.KillCount;
		top.Health.Kill();
		Assert.Equal(score + 20, Game.Player.Score);
		BattleSceneGame.Frames(1);
		Assert.False(below.Health.IsAlive);
		Assert.Equal(1, Game.Stats.FlyDropKills);
		Assert.True(Game.FlySpawner.KillCount >= kills + 2);

		BattleSceneGame.Fly("fly_sergeant", 9, 0).Health.IsInvulnerable = true;
		BattleSceneGame.Until(() => UnityEngine.Object.FindObjectsOfType<ProjectileGrenade>().Any(g => g.gameObject.activeInHierarchy && g.gameObject.layer == Layers.Projectile), seconds: 6);
		Assert.Empty(EngineHost.Exceptions);
	}

	// The background: its spawners fill the meadow with props that scroll by (the midden's stays
	// off); a fly nest spawns flies while in view and splats into more at mid-screen.
	[Fact]
	public void BackgroundPropsScrollAndANestSpawnsFlies()
	{
		_game.Battle();
		Game.FlySpawner.ClearQueue();
		var props = UnityEngine.Object.FindObjectsOfType<PropController>().Where(p => p.gameObject.activeInHierarchy && p.transform.position.x > 0).ToArray();
		Assert.NotEmpty(props);
		Assert.DoesNotContain(props, p => p.name.StartsWith("Midden"));
		float x = props[0].transform.position.x;
		BattleSceneGame.Frames(0.5f);
		Assert.True(props[0].transform.position.x < x - 0.5f);

		int spawned = 0;
		Action<FlyBase> count = f => spawned++;
		Game.FlySpawner.OnFlySpawn += count;
		var nest = PoolingSystem.Instance.Get<FlyNestController>("Props/FlyNest", new Vector3(10, -5.3f, 0));
		nest.GetComponent<Health>().IsInvulnerable = true;
		BattleSceneGame.Until(() => spawned > 0, seconds: 1);
		int whileInView = spawned;
		BattleSceneGame.Until(() => !nest.gameObject.activeInHierarchy, seconds: 8);
		Game.FlySpawner.OnFlySpawn -= count;
		Assert.InRange(nest.transform.position.x, -0.5f, 0.5f);
		Assert.True(spawned >= whileInView + 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	// Job 9: thirty quick kills make a multi-kill; when the combo times out its reward is added
	// and the kill announcement shows it; announcements queue. The HUD follows: bee ammo bar, bee
	// pool count, wave bar, the charge ring while a tap is held.
	[Fact]
	public void ComboExpiresIntoAKillAnnouncement()
	{
		_game.Battle();
		int score = Game.Player.Score;
		for (int i = 0; i < 30; i++)
			BattleSceneGame.Fly("fly_soldier", 8, 0).Health.Kill();
		BattleSceneGame.Fly("fly_weed", 10, 4);
		Assert.Equal(score + 300, Game.Player.Score);
		BattleSceneGame.Frames(2);
		var announcement = UnityEngine.Object.FindObjectsOfType<KillAnnouncementController>().Single(a => a.gameObject.activeInHierarchy);
		Assert.Equal("50", announcement.Value.text);
		Assert.True(Game.Player.Score >= score + 350);

		var bee = (BeeController)Game.Player.Bees[0];
		// The bar shows the rounds of its own Update; a shot later in that frame takes one more.
		var weapon = bee.GetComponentInChildren<BeeWeaponBase>();
		Assert.InRange(bee.AmmoBar.Foreground.ClipRect.height - weapon.AmmoFactor, -0.01f, 1.01f / weapon.WeaponData.MaxRounds);
		Assert.Equal(Game.Player.BeePoolSize.ToString(), UnityEngine.Object.FindObjectOfType<BeePoolIndicatorController>().CountText.text);
		Assert.True(Game.WCController.BottomBar.BarFillerSprite.ClipRect.width > 0);

		var ring = UnityEngine.Object.FindObjectOfType<ChargeIndicatorController>();
		Input.HostMouse(Camera.main.WorldToScreenPoint(new Vector3(2, -3, 0)), true);
		BattleSceneGame.Frames(0.6f);
		Assert.True(ring.ProgressIndicator.gameObject.activeSelf);
		Input.HostMouse(Vector3.zero, false);
		BattleSceneGame.Frames(0.1f);

		Game.Announcer.Announce("first");
		Game.Announcer.Announce("second");
		EngineHost.Frame();
		Assert.Equal("first", Game.Announcer.TextAnnouncement.text);
		Assert.True(Game.Announcer.Root.activeSelf);
		BattleSceneGame.Frames(0.6f);
		Assert.Equal("second", Game.Announcer.TextAnnouncement.text);
	}

	// Job 10: the meter fills over time, the launch button shows with an announcement; launched,
	// Beemania gives bee weapons full ammo and doubles the scroll speed, then stops.
	[Fact]
	public void BeemaniaFillsActivatesAndStops()
	{
		_game.Battle();
		BriraVelSystem.BBProgress = 0.99f;
		BattleSceneGame.Until(() => BriraVelSystem.BBState == BriraVelSystem.State.AVAILABLE, seconds: 2);
		BattleSceneGame.Frames(0.1f);
		Assert.Equal(Localizator.GetValueByKey("battle_announce_briravel_available"), Game.Announcer.TextAnnouncement.text);
		float speed = Game.ForegroundVelocity;

		Assert.True(BattleSceneGame.Tap("LaunchBBButton"));
		Assert.True(BriraVelSystem.BBActive);
		Assert.Equal(1, Game.Stats.BriraVelesUsed);
		Assert.Equal(2 * speed, Game.ForegroundVelocity, 3);
		BattleSceneGame.Frames(1);
		Assert.All(Game.Player.Bees, b => Assert.Equal(1f, ((BeeController)b).GetComponentInChildren<BeeWeaponBase>().AmmoFactor));

		BattleSceneGame.Until(() => !BriraVelSystem.BBActive, seconds: 15);
		Assert.Equal(BriraVelSystem.State.UNAVAILABLE, BriraVelSystem.BBState);
		Assert.Equal(speed, Game.ForegroundVelocity, 3);
	}

	// Job 10: the next wave ends a running Beemania; its meter fills again from empty.
	[Fact]
	public void NextWaveStopsBeemaniaWithAnEmptyMeter()
	{
		_game.Battle();
		BattleSceneGame.Key(KeyCode.U);
		Assert.True(BattleSceneGame.Tap("LaunchBBButton"));
		BattleSceneGame.Frames(1);
		int wave = Game.WCController.WaveIndex;
		BattleSceneGame.Key(KeyCode.P);
		BattleSceneGame.Until(() => Game.WCController.WaveIndex > wave, seconds: 10);
		Assert.False(BriraVelSystem.BBActive);
		Assert.InRange(BriraVelSystem.BBProgress, 0f, 0.05f);
	}

	// A fly-by element under a parent away from the origin rests at its own place there.
	[Fact]
	public void FlyByRestsAtItsPlaceUnderAMovedParent()
	{
		_game.Battle();
		var parent = new GameObject("FlyByParent");
		parent.transform.position = new Vector3(0, 2, 0);
		var flyBy = new GameObject("FlyBy");
		flyBy.transform.SetParent(parent.transform, false);
		flyBy.transform.localPosition = new Vector3(1, 0, 0);
		flyBy.AddComponent<BattleIntroFlyBy>().ShowInState = GameController.State.RUNNING;
		BattleSceneGame.Frames(1);
		Assert.True(Vector3.Distance(new Vector3(1, 2, 0), flyBy.transform.position) < 0.01f);
	}

	// Job 12: out of bees the rescue popup stops the game; without crystals a continue opens the
	// poverty popup, whose shop is the mini shop with the crystals-for-video offer; a video continue
	// (offered only first) brings three bees back, then continues for crystals; with all three used
	// the next loss ends the battle.
	[Fact]
	public void RescueForCrystalsThenVideoThenQuit()
	{
		_game.Battle();
		Profile.GetInventory().Crystal = 0;

		BattleSceneGame.Key(KeyCode.O);
		BattleSceneGame.Until(() => BattleSceneGame.PopupOpen("rescue_gui"), seconds: 3);
		Assert.Equal(GameController.State.STOPPED, Game.GameState);
		BattleSceneGame.Frames(0.1f);
		foreach (string button in new[] { "RescueButton", "OpenShopButton", "crystals_video", "CloseButton", "CloseButton" })
		{
			Assert.True(BattleSceneGame.Tap(button));
			BattleSceneGame.Frames(0.5f);
		}
		Assert.Equal(1, Profile.GetInventory().Crystal);
		Assert.True(BattleSceneGame.PopupOpen("rescue_gui"));

		Profile.GetInventory().AddCurrency(25, true);
		int crystals = Profile.GetInventory().Crystal;
		Assert.True(BattleSceneGame.Tap("VideoRescueButton"));
		Assert.Equal(GameController.State.RUNNING, Game.GameState);
		BattleSceneGame.Until(() => Game.Player.RealBeeCount == 3, seconds: 10);

		BattleSceneGame.Key(KeyCode.O);
		BattleSceneGame.Until(() => BattleSceneGame.PopupOpen("rescue_gui"), seconds: 3);
		BattleSceneGame.Frames(0.1f);
		Assert.True(BattleSceneGame.Tap("RescueButton"));
		Assert.Equal(crystals - 10, Profile.GetInventory().Crystal);
		Assert.Equal(GameController.State.RUNNING, Game.GameState);

		BattleSceneGame.Key(KeyCode.O);
		BattleSceneGame.Until(() => BattleSceneGame.PopupOpen("rescue_gui"), seconds: 3);
		BattleSceneGame.Frames(0.1f);
		Assert.False(BattleSceneGame.Tap("VideoRescueButton"));
		Assert.True(BattleSceneGame.Tap("RescueButton"));
		Assert.Equal(crystals - 25, Profile.GetInventory().Crystal);

		// all three continues used: the next loss ends the battle with no rescue offered
		BattleSceneGame.Until(() => Game.Player.RealBeeCount == 3, seconds: 10);
		BattleSceneGame.Key(KeyCode.O);
		BattleSceneGame.Until(() => Game.HasFinished, seconds: 2);
		Assert.False(BattleSceneGame.PopupOpen("rescue_gui"));
		Assert.Empty(EngineHost.Exceptions);
	}

	// Job 13: quitting the rescue ends the battle; the end screen shows the score and honey; the
	// profile records the battle and the record; the honey video doubles the honey; Continue goes
	// to the lobby.
	[Fact]
	public void EndShowsTheResultAndDoublesHoney()
	{
		_game.Battle();
		Game.Player.AddHoney(30);
		int honey = Profile.GetInventory().Honey;
		int killed = Profile.GetAchievements().GetAchievement("KillFlies").Progress;
		BattleSceneGame.Fly("fly_parasite", 2, 0).BurstVelocity = Vector2.zero;
		BattleSceneGame.Fly("fly_weed", 10, 4);
		BattleSceneGame.Touch(2, 0);
		Assert.True(Game.Stats.GetTotalKillCount() > 0);
		Game.Player.AddScore(WeeklyChallengeHelper.GetCurrentScore() + 100);
		BattleSceneGame.Key(KeyCode.O);
		BattleSceneGame.Until(() => BattleSceneGame.PopupOpen("rescue_gui"), seconds: 8);
		Assert.True(BattleSceneGame.Tap("RescueQuitButton"));
		Assert.True(Game.HasFinished);
		Assert.True(Game.IsNewRecord);
		BattleSceneGame.Frames(2);
		string screen = Commands.Screen();
		Assert.Contains("Score: " + Game.Stats.Score, screen);
		Assert.Contains("HoneyReward: 30", screen);
		Assert.Equal(Game.Stats.Score, WeeklyChallengeHelper.GetSavedScoreForWave(Game.Stats.CurrentWave));
		Assert.Equal(killed + Game.Stats.GetTotalKillCount(), Profile.GetAchievements().GetAchievement("KillFlies").Progress);

		Assert.True(BattleSceneGame.Tap("AdButtonDoubleHoney"));
		Assert.Equal(honey + 30, Profile.GetInventory().Honey);
		Assert.True(BattleSceneGame.Tap("ContinueButton"));
		BattleSceneGame.Until(() => SceneManager.GetActiveScene().name == "Meta");
	}

	// Job 13: a battle that ends below the record is a defeat, its stats saying the bees were lost.
	[Fact]
	public void EndBelowTheRecordIsADefeat()
	{
		_game.Battle();
		BattleSceneGame.Key(KeyCode.O);
		BattleSceneGame.Until(() => BattleSceneGame.PopupOpen("rescue_gui"), seconds: 8);
		Game.Player.Score = 0;
		Assert.True(BattleSceneGame.Tap("RescueQuitButton"));
		Assert.False(Game.IsNewRecord);
		Assert.Equal(GameController.State.DEFEAT, Game.GameState);
		Assert.Equal("bees_lost", Game.Stats.DefeatReason);
	}

	// Job 14: a fly killed before it reaches the introduction's point gives up its turn, so the
	// next new fly is introduced.
	[Fact]
	public void FlyKilledBeforeItsIntroductionLeavesItToTheNext()
	{
		_game.Battle(flyIntro: true);
		BattleSceneGame.Until(() => Game.FlySpawner.CurrentFlyCount > 0, seconds: 10);
		Game.FlySpawner.ClearQueue();
		Game.FlySpawner.KillAllFlies();
		BattleSceneGame.Frames(0.2f);
		BattleSceneGame.Fly("fly_soldier", 3, 0);
		BattleSceneGame.Until(() => Game.GameState == GameController.State.FLYINTRO, seconds: 1);
	}

	// Job 14: a fly type met for the first time stops the battle under its introduction until a
	// tap. The first battle is the lesson: time stops until the player taps the first fly, then
	// the automatic weapon's slot is shown and eight flies come. (The lesson is left unfinished,
	// so it comes last.)
	[Fact]
	public void FlyIntroductionAndTutorial()
	{
		_game.Battle(flyIntro: true);
		BattleSceneGame.Until(() => Game.FlySpawner.CurrentFlyCount > 0, seconds: 10);
		foreach (FlyBase f in UnityEngine.Object.FindObjectsOfType<FlyBase>())
			f.transform.position = new Vector3(3, 0, 0);
		BattleSceneGame.Until(() => Game.GameState == GameController.State.FLYINTRO, seconds: 1);
		Assert.Contains("FlyName: ", Commands.Screen());
		BattleSceneGame.Frames(1);
		BattleSceneGame.Touch(0, 0);
		BattleSceneGame.Frames(0.2f);
		Assert.Equal(GameController.State.RUNNING, Game.GameState);

		_game.Battle(tutorial: true);
		Assert.Equal(GameController.State.RUNNING, Game.GameState);
		BattleSceneGame.Until(() => Game.FlySpawner.CurrentFlyCount == 1 && Time.timeScale < 0.05f, seconds: 10);
		Assert.True(BattleTutorialIntro.Running);
		Vector3 fly = UnityEngine.Object.FindObjectOfType<FlyBase>().transform.position;
		BattleSceneGame.Touch(fly.x, fly.y);
		BattleSceneGame.Until(() => Game.FlySpawner.CurrentFlyCount == 0, seconds: 3);
		BattleSceneGame.Frames(1.5f);
		Assert.True(BattleSceneGame.Tap("WeaponSlot1"));
		Assert.Equal(WeaponType.AUTOMATIC, Game.Player.WeaponController.CurrentWeapon.Stats.GetWeaponType());
		BattleSceneGame.Until(() => Game.FlySpawner.CurrentFlyCount == 8, seconds: 3);
	}

	// Job 14: the setup screen's weapon-dock lesson takes taps on each pointed slot in turn and
	// equips three boosters and two weapons.
	[Fact]
	public void WeaponDockTutorialEquipsEachSlot()
	{
		_game.Battle(start: false, weaponDock: true);
		// the setup screen sits 3 above the origin, so each slot's world place differs from its local one
		UnityEngine.Object.FindObjectOfType<BattleSetupGUIController>().transform.position += new Vector3(0, 3, 0);
		BattleSceneGame.Frames(1.2f);
		Assert.False(tk2dUIManager.Instance.InputEnabled);
		foreach (var p in new[] { new Vector2(-6.5f, -1), new Vector2(-4.5f, -1), new Vector2(-2, -1), new Vector2(-4.5f, 3), new Vector2(-2, 3) })
			BattleSceneGame.Touch(p.x, p.y);
		BattleSceneGame.Frames(0.2f);
		var inv = Profile.GetInventory();
		Assert.Equal(new[] { UsableItemType.EXPLOSIVE_BARREL, UsableItemType.SCYTHE_WHEEL, UsableItemType.WRECKING_BALL }, inv.EquippedItems);
		Assert.Equal(WeaponType.AUTOMATIC, inv.EquippedWeapons[0]);
		Assert.Equal(WeaponType.PENETRATING, inv.EquippedWeapons[1]);
		Assert.True(tk2dUIManager.Instance.InputEnabled);
		Assert.False(WeeklyChallengeHelper.ShouldShowWeaponDockTutorial());
	}

	// Job 13: signed in from the end screen's Facebook button, the next battle's record goes to
	// the server (the stand-in in this process) and comes back as the player's score.
	[Fact]
	public void RecordIsSubmittedWhenSignedIn()
	{
		_game.Battle();
		Game.WCController.Quit();
		BattleSceneGame.Frames(2);
		var iqf = IQLogic.GetInstance().IQF;
		if (!WeeklyChallengeHelper.IsAuthenticated)
		{
			Assert.True(BattleSceneGame.Tap("EndFacebookButton"));
			BattleSceneGame.Until(() => WeeklyChallengeHelper.IsAuthenticated, true);
		}
		GameController old = Game;
		Assert.True(BattleSceneGame.Tap("RestartButton"));
		BattleSceneGame.Until(() => Game != null && Game != old && Game.IsInitialized);
		Assert.True(BattleSceneGame.Tap("PlayButton"));
		BattleSceneGame.Until(() => Game.GameState == GameController.State.RUNNING);
		int score = WeeklyChallengeHelper.GetCurrentScore() + 100;
		Game.Player.AddScore(score - Game.Player.Score);
		Game.WCController.Quit();
		BattleSceneGame.Until(() => iqf.playersModel.GetOwnUser().IntScore == score, true);
		Assert.True(Game.IsNewRecord);
	}

	// The colonel's entry burst carries it in and dies away.
	[Fact]
	public void ColonelEntryBurstDiesAway()
	{
		_game.Battle();
		FlyBase colonel = BattleSceneGame.Fly("fly_colonel", 11, 0);
		colonel.Health.IsInvulnerable = true;
		BattleSceneGame.Frames(1);
		Assert.Equal(Vector2.zero, colonel.BurstVelocity);
	}

	// The red fly advances left from the spawner on its sine, not held at the spawner's edge, and
	// stops at its farthest advance.
	[Fact]
	public void RedFlyAdvances()
	{
		_game.Battle();
		FlyBase red = BattleSceneGame.Fly("fly_red", 11, 0);
		red.Health.IsInvulnerable = true;
		float start = red.GetComponent<AIAdvancer>().AdvancePosition.x;
		BattleSceneGame.Frames(1);
		Assert.True(red.transform.position.x < 9.5f);
		BattleSceneGame.Frames(4);
		Assert.Equal(start - 8, red.transform.position.x, 2);
	}
}
