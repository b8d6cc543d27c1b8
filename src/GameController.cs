/*
 * Runs one battle scene. Awake publishes the static Instance and GUI, and the Start coroutine
 * fills object pools over several frames, waits for the profile, spawns the weekly challenge mode
 * prefab and picks the first state. Each LateUpdate then applies the per-frame time scale and
 * camera zoom requests, reads debug and menu keys, passes input to the player and checks whether
 * the mode has reached FINISHED. The GameState setter swaps GUI panels and ignores every write
 * once DEFEAT or VICTORY is set. Save stores the result, stats and score before an end screen or
 * an exit from pause.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using IQ.JSON;
using IQ;
using BriraVel;
using Debug = NDF.Debug;

// The main game controller
// Major functions:
// - initialize the preloaded prefabs
// - call the game over logic when the game mode has finished
// - handles global events like screenshake etc
[RequireComponent (typeof (GUIManager))]
public class GameController : MonoBehaviour
{
	/// <summary>
	/// One group of flies. Duration is the SpawnTime of the last element of Flies, or 0 when the
	/// array is empty; with spawn times 0, 1.5 and 4 it is 4.
	/// </summary>
	public class Wave
	{
		public LevelData.FlyData[] Flies;
		public float Duration {
			get { return Flies.Length > 0 ? Flies[Flies.Length - 1].SpawnTime : 0f; }
		}
	}
	
	/// <summary>
	/// Honey and kill count, built by ComposeBattleResult during Save and exposed through Result.
	/// </summary>
	public class BattleResult
	{
		public int BaseHoney = 0;
		public int KillCount = 0;
	}
	
	/// <summary>
	/// Battle phases. Writes go through the GameState property, which also swaps the GUI panels.
	/// </summary>
	public enum State {
		INTRO = 0, // Intro screen 
		SETUP,  // setup screen
		RUNNING, // battle
		PAUSED, // pause screen
		DEFEAT, // defeat screen
		VICTORY, // victory screen
		TUTORIAL, // tutorial screen
		STOPPED, // freeze battle, but don't open pause screen
		FLYINTRO
	};
	
	/// <summary>
	/// LateUpdate restores this smoothing time after every frame, so a custom time passed to
	/// SetZoom lasts only until the next LateUpdate.
	/// </summary>
	private const float _defaultZoomSmoothTime = 0.1f;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null outside a live battle scene;
	/// SafeShakeCamera checks for that.
	/// </summary>
	public static GameController Instance  { get; private set; }
	public static GUIManager GUI { get; private set; }
	public BattleStats Stats { get; private set; }
	public GameModeBase GameModeController { get { return _gameModeController; } }
	public WeeklyChallengeController WCController { get; private set; }
	
	private EventHandler _customEvents = new EventHandler();
	private GameController.BattleResult _battleResult = new GameController.BattleResult();
	
	[HideInInspector] public bool CanPause = true; // if set to false, the game cannot be paused  
	
	[HideInInspector] public float ReloadTimeModifier = 1f;
	public float FirstWaveDelay = 3.5f;
	public float WaveFlyByDuration = 3f;
	public CameraShaker[] CameraShakers;
	/// <summary>
	/// Makes UnlimitedAmmo and UnlimitedItems report true, and stops LateUpdate from ending the
	/// battle when the mode finishes. The G key toggles it and ForceLose clears it.
	/// </summary>
	[HideInInspector] public bool GodModeEnabled;
	
	public float BackgroundSpeedMod = 1; // gameplay modifier for the background speed
	public float BackgroundSpeedBeemaniaMod = 2; // gameplay modifier for the background speed
	
	public float ForegroundVelocityModifier = 1;
	public float GroundLevel = -10f;

	[MasterAudio.SoundGroupAttribute] public string VictorySound;
	[MasterAudio.SoundGroupAttribute] public string DefeatSound;
	[MasterAudio.SoundGroupAttribute] public string VictoryCheerBeesSound;
	[MasterAudio.SoundGroupAttribute] public string VictoryCheerQueenSound;
	[MasterAudio.SoundGroupAttribute] public string DefeatCheerSound;
	public float CheerDelay;
	public float DebugCameraShakeAmplitude;
	
	public PlayerCore Player;
	public FlySpawner FlySpawner;
	public ItemSpawner ItemSpawner;
	public AnnouncementController Announcer;
	public BackgroundController BGController;
	
	private bool _unlimitedAmmo;
	private bool _unlimitedItems;
	/// <summary>
	/// _currentSlowdown is the smoothed time scale. _targetSlowdown collects this frame's
	/// SetSlowdown requests, and LateUpdate resets it to 1 after reading it.
	/// </summary>
	private float _currentSlowdown = 1f;
	private float _targetSlowdown = 1f;
	/// <summary>
	/// Zoom requests from SetZoom for the current frame; LateUpdate applies them, then resets them
	/// to zoom 1 at the origin.
	/// </summary>
	private float _targetZoom = 1f;
	private float _zoomSmoothTime = _defaultZoomSmoothTime;
	private State _gameState = State.INTRO;
	private string _backgroundMusicId;
	private GameModeBase _gameModeController;
	
	/// <summary>
	/// SmoothDamp velocities, which must persist between frames for the easing to stay continuous.
	/// </summary>
	private float _slowdownVelocity;
	private float _zoomVelocity;
	private Vector3 _targetZoomCamPos;
	private Vector3 _zoomCamPosVelocity;
	
	private static Camera _mainCamera;
	
	public static Camera MainCamera {
		get { return _mainCamera; }
	}
	
	public static Camera GUICamera { 
		get { return GameController.GUI.Camera; }
	}
	
	public bool UnlimitedAmmo {
		get { return GodModeEnabled || _unlimitedAmmo; }
		set { _unlimitedAmmo = value; }
	}
	
	public bool UnlimitedItems {
		get { return GodModeEnabled || _unlimitedItems; }
		set { _unlimitedItems = value; }
	}
	
	public bool PreventRestart { get; set; } // when true, player cannot restart
	public bool PreventExit { get; set; } // when true, player cannot exit
	public bool DisableInput { get; set; } // when true, input is ignored
	
	public bool IsNewRecord { get; private set; }
	
	public float OverrideAdjustedDifficulty { get; set; }
	
	public GameController.BattleResult Result { 
		get { return _battleResult; }
		private set { _battleResult = value; }
	}
	
	public bool IsInitialized { get; private set; }

	public bool HasFinished {
		get { return GameState == State.DEFEAT || GameState == State.VICTORY; }	
	}

	// Setter for 'GameState'. Handles the GUI-swapping as a side effect.
	public State GameState {
		get {
			return _gameState;	
		}
		
		// Once HasFinished is true every assignment is dropped, so DEFEAT and VICTORY cannot be
		// left. Otherwise ChangeGUI runs even when the value is unchanged.
		set {
			if (HasFinished) {
				return;
			}
			
			_gameState = value;
			ChangeGUI();
		}
	}
	
	public bool CanRestart {
		get {
			// False while the authentication model's WeeklyResetIn is negative or while
			// PreventRestart is set.
			if(IQLogic.GetInstance().IQF.authenticationModel.WeeklyResetIn < 0 || PreventRestart) {
				return false;
			}
		
			return true;
		}
	}
	
	public bool CanExit {
		get { return !PreventExit; }
	}
	
	/// <summary>
	/// The negated camera speed, multiplied by the modifier, the aspect factor,
	/// BackgroundSpeedBeemaniaMod when BBActive and the spawner's difficulty. BackgroundSpeedMod is
	/// not applied. Example: CameraSpeed 2, modifier 1, aspect 1, BB inactive and difficulty 1.5
	/// give -3.
	/// </summary>
	public float ForegroundVelocity {
		get { return -BGController.CameraSpeed * ForegroundVelocityModifier * Profile.AspectRatioFactor * (BriraVelSystem.BBActive ? BackgroundSpeedBeemaniaMod : 1f) * (FlySpawner != null ? FlySpawner.DifficultyModifier : 1f); }
	}
	
	/// <summary>
	/// The aspect factor times the spawner difficulty (1 when there is no spawner), then times
	/// BackgroundSpeedBeemaniaMod when BBActive, else BackgroundSpeedMod. With aspect 1, difficulty
	/// 1.2 and mods 1 and 2, the result is 1.2 normally and 2.4 while BBActive.
	/// </summary>
	public float BackgroundVelocityModifier {
		get {
			float realMod = Profile.AspectRatioFactor;
			if(FlySpawner != null) {
				realMod *= FlySpawner.DifficultyModifier;
			}
			
			return BriraVelSystem.BBActive ? realMod * BackgroundSpeedBeemaniaMod : realMod * BackgroundSpeedMod;
		}
	}

	/// <summary>
	/// Awake runs before any Start, so other components can use Instance, GUI and Stats in their
	/// own Start.
	/// </summary>
	private void Awake()
	{
		Instance = this;
		GUI = GetComponent<GUIManager>();
		Stats = new BattleStats();
	}
	
	// Use this for initialization
	private IEnumerator Start ()
	{
		// Caches the camera statically for MainCamera. Each yield return 0 below moves the next
		// batch of pool preparation to a later frame.
		_mainCamera = Camera.main;
				
		var ps = PoolingSystem.Instance;
		
		ps.Prepare("FX/GenericExplosion", 40);
		ps.Prepare("FX/SmokeTrail", 80); 
		ps.Prepare("FX/PuffEffect", 20);
		ps.Prepare("FX/PuffEffectLarge", 10);
		ps.Prepare("FX/CommonSparkleGUI", 50);
		ps.Prepare("FX/FlowerSparkle", 10);
		
		yield return 0;
		
		ps.Prepare("FX/BugSprayCloud", 20); 
		ps.Prepare("FX/BulletHole", 100); 
		ps.Prepare("FX/Flamethrower", 20); 
		ps.Prepare("FX/FlySwatterHit", 10); 
		ps.Prepare("FX/BaseballBatHit", 10); 
		ps.Prepare("FX/GasFlyCloud", 20); 
		ps.Prepare("FX/MagnumHole", 10);  
		ps.Prepare("FX/ShotgunHole", 10);  
		ps.Prepare("FX/SMGHole", 15);  
		ps.Prepare("FX/KatanaEffect", 5);  
		
		yield return 0;
		
		ps.Prepare("FX/BloodSplatterExtraTiny", 50);
		ps.Prepare("FX/BloodSplatterTiny", 20);
		ps.Prepare("FX/BloodSplatterSmall", 20);
		ps.Prepare("FX/BloodSplatterMedium", 20);
		ps.Prepare("FX/BloodSplatterLarge", 20);
		ps.Prepare("FX/BloodSplatterHuge", 20);
		
		yield return 0;
		
		ps.Prepare("Battle/AnnouncementSplats", 5);
		ps.Prepare("Battle/AnnouncementBoom", 5);
		ps.Prepare("Battle/AnnouncementWhip", 5);
		ps.Prepare("Battle/AnnouncementCrunch", 1);
		ps.Prepare("Battle/AnnouncementKill", 1);
		
		yield return 0;
		
		ps.Prepare("Battle/BeeSwapEffect", 3);
		
		ps.Prepare("Battle/Bee_2", 3);
		ps.Prepare("Battle/Bee_3", 3);
		ps.Prepare("Battle/Bee_4", 3);
		ps.Prepare("Battle/Bee_5", 3);
		ps.Prepare("Battle/Bee_6", 3);
		
		ps.Prepare("Battle/BeeWeapons/BulletCasing", 100);
		ps.Prepare("Battle/BeeWeapons/FlamethrowerEffect", 50);
		ps.Prepare("Battle/BeeWeapons/Grenade", 3);
		ps.Prepare("Battle/BeeWeapons/MachineGunBullet", 50);
		ps.Prepare("Battle/BeeWeapons/MinigunBarrage", 12);
		ps.Prepare("Battle/BeeWeapons/MinigunBullet", 200);
		ps.Prepare("Battle/BeeWeapons/Missile", 50);
		ps.Prepare("Battle/BeeWeapons/MissileBombardment", 8);
		ps.Prepare("Battle/BeeWeapons/Molotov", 3);
		ps.Prepare("Battle/BeeWeapons/SniperBullet", 7);
		ps.Prepare("Battle/BeeWeapons/SniperCharge", 2);
		
		yield return 0;
		
		ps.Prepare("Items/ItemDamageBoost", 2);
		ps.Prepare("Items/ItemHealthPack", 2);
		ps.Prepare("Items/ItemHoneyLoot", 2);
		ps.Prepare("Items/ItemLootBoost", 2);
		ps.Prepare("Items/ItemRadiationReducer", 2);
		ps.Prepare("Items/ItemSlowdown", 2);
		ps.Prepare("Items/ItemWeapon", 3);
		
		ps.Prepare("Enemies/Projectiles/Grenade", 5);
		ps.Prepare("Enemies/Projectiles/Missile", 15);
		
		ps.Prepare("Enemies/SpawnHoleParticle", 50);
		
		yield return 0;
		
		ps.Prepare("Enemies/FlyPiece", 400);
		
		// Holds the rest of the setup, checking once per frame, until Profile.Loaded is true.
		while(!Profile.Loaded) {
			yield return 0;
		}
		
		// The only game mode created here. It also fills WCController, which the tutorial branch
		// calls right after.
		InitGameMode("Battle/Modes/WeeklyChallenge/WeeklyChallengeController");
		
		// The tutorial path skips SETUP and starts the mode with Run(0). Otherwise the setup
		// screen opens and, when authenticated, a friends score request is sent.
		if(WeeklyChallengeHelper.ShouldShowBattleTutorial()) {
			// no wait times
			
			GameState = State.RUNNING;
			WCController.Run(0);
		} else {
			GameState = State.SETUP;
			
			var iq = IQLogic.GetInstance().IQF;
			if(iq.authenticationModel.Authenticated) {
				iq.MakeRequest(new IQSingleMessageHTTPRequest("scores", new IQScoresRequest(false, IQScoresRequest.ScoreType.Friends, 50, true)));
			}
		}
	
		Player.Setup();
		
		BGController.SetBackground("meadows", "infinite");
		
		ItemSpawner.SetLootTable(null, Player.GetSecondaryWeapons());
		
		// Waits one more frame, then refreshes the GUI for the current state and marks
		// IsInitialized.
		yield return null;
		
		ChangeGUI();
		
		IsInitialized = true;
	}

	// Update is called once per frame
	private void LateUpdate()
	{			
		// Pause, STOPPED or a visible ad freezes global time, and the slowdown is not advanced
		// while frozen.
		if(GameState == State.PAUSED || GameState == State.STOPPED || BriraVel.Advertisement.IsAdVisible()) {
			Time.timeScale = 0;
		} else {
			// Eases toward the target, using SlowdownOutSmoothTime when rising back and
			// SlowdownInSmoothTime when slowing down. The target is then reset to 1, so a slowdown
			// holds only while SetSlowdown keeps being called each frame.
			_currentSlowdown = Mathf.SmoothDamp(_currentSlowdown, _targetSlowdown, ref _slowdownVelocity, _currentSlowdown < _targetSlowdown ? DataManager.GetBattleSettings().SlowdownOutSmoothTime : DataManager.GetBattleSettings().SlowdownInSmoothTime);
			_targetSlowdown = 1;
			
			// Holding F quadruples the result, so a slowdown of 0.5 becomes a time scale of 2.
			float f  = Input.GetKey(KeyCode.F) ? 4 : 1;
		
			Time.timeScale = Mathf.Clamp(_currentSlowdown * f, 0f, 99.99f);
		}
		
		// SmoothDamp uses the scaled Time.deltaTime, so the zoom stops moving while the time scale
		// is 0. The targets are reset afterwards, so without a SetZoom call each frame the camera
		// eases back to zoom 1 at the origin.
		tk2dCamera mainTKCamera = MainCamera.GetComponent<tk2dCamera>();
		mainTKCamera.ZoomFactor = Mathf.SmoothDamp(mainTKCamera.ZoomFactor, _targetZoom, ref _zoomVelocity, _zoomSmoothTime);
		mainTKCamera.transform.parent.position = Vector3.SmoothDamp(mainTKCamera.transform.parent.position, _targetZoomCamPos, ref _zoomCamPosVelocity, _zoomSmoothTime);
		_targetZoom = 1;
		_zoomSmoothTime = _defaultZoomSmoothTime;
		_targetZoomCamPos = Vector3.zero;

		// God mode
		if(Input.GetKeyDown(KeyCode.G)) {
			GodModeEnabled = !GodModeEnabled;
		}
		
		// Unlimited resources
		if(Input.GetKeyDown(KeyCode.T)) {
			UnlimitedAmmo = !UnlimitedAmmo;
		}
		
		// Debug camera shake
		if(Input.GetKeyDown(KeyCode.S)) {
			ShakeCamera(DebugCameraShakeAmplitude);
		}
		
		// Kill all flies
		if(Input.GetKeyDown(KeyCode.X)) {
			FlySpawner.KillAllFlies();
		}
		
		// Kill all bees
		if(Input.GetKeyDown(KeyCode.O)) {
			// O kills the bees unless RightShift is held. Either way, ForceLose resumes play
			// through TogglePause(true).
			ForceLose(!Input.GetKey(KeyCode.RightShift));
		}
		
		// P ends the current wave through ForceDefeatWave.
		if(Input.GetKeyDown(KeyCode.P)) {
			ForceDefeatWave();
		}
					
		switch (GameState) {
			// Escape key closes popups
			case State.SETUP:
			case State.DEFEAT:
			case State.VICTORY: {
				if(Input.GetKeyDown(KeyCode.Escape)) {
					PopUpGUIController.Instance.Open("quit");
				}
			} break;
			
			// Controls during the actual battle
			case State.RUNNING: {
				// Escape pauses/unpauses
				if(Input.GetKeyDown(KeyCode.Escape)) {
					TogglePause();
				}
				
				// Only run input if we're not over a button and the opponent
				// doesn't consume the input.
				if(tk2dUIManager.Instance.PressedUIItem == null) {
					if(GameModeController == null || GameModeController.Paused == false) {
						if(!DisableInput) {
							Player.HandleInput();
						}
					}
				}
			} break;
			
			// controls during the tutorial
			case State.TUTORIAL: {
				// Only run input if we're not over a button and the opponent
				// doesn't consume the input.
				if(tk2dUIManager.Instance.PressedUIItem == null) {
					if(GameModeController == null || GameModeController.Paused == false) {
						if(!DisableInput) {
							Player.HandleInput();
						}
					}
				}
				
				if(Input.GetKeyDown(KeyCode.Escape)) {
					PopUpGUIController.Instance.Open("quit");
				}
			} break;
			
			case State.PAUSED: {
				// Escape quits 
				if(Input.GetKeyDown(KeyCode.Escape)) {
					PopUpGUIController.Instance.Open("quit");
				}
			} break;
		}
		
		switch(GameState) {
			case State.RUNNING: {
				// Check if battle has been won yet.
				// Win conditions:
				// - Someone has to be able to handle the mode
				// - The mode has to be set to state FINISHED
				if (!GodModeEnabled && _gameModeController != null && _gameModeController.CurrentState == GameModeState.FINISHED) {
					// Stops BriraVelSystem and clears the spawn queue. Save then records the
					// result and sets IsNewRecord, which the branch below reads.
					BriraVelSystem.Stop();
					FlySpawner.ClearQueue();
					Save();
					
					// A new score record shows VICTORY and any other finish shows DEFEAT. The
					// cheer sound follows after CheerDelay seconds through Invoke.
					if(!IsNewRecord ) {
						GameState = State.DEFEAT;
						MasterAudio.PlaySound(DefeatSound);
						Invoke("DoDefeatCheer", CheerDelay);
					} else {
						GameState = State.VICTORY;
						MasterAudio.PlaySound(VictorySound);
						Invoke("DoVictoryCheer", CheerDelay); 
						// This break leaves the case before _customEvents.Update, which still runs
						// on the DEFEAT path and on every ordinary RUNNING frame.
						break;
					}
				}
				
				_customEvents.Update(this);
			} break;
		}
	}
	
	/// <summary>
	/// Only moves INTRO to SETUP; a call in any other state does nothing.
	/// </summary>
	public void StartSetup()
	{
		if(GameState != State.INTRO) {
		    return;
		}
		
		GameState = State.SETUP;
	}

	/// <summary>
	/// Only moves SETUP to RUNNING, so BattlesStarted is counted once per valid start.
	/// </summary>
	public void StartBattle()
	{
		if(GameState != State.SETUP) {
		    return;
		}
		
		Profile.GetAchievements().MetaStats.BattlesStarted++;
		GameState = State.RUNNING;
	}
	
	/// <summary>
	/// Keeps the strongest request of the frame. SetSlowdown(0.5) then SetSlowdown(0.3) leaves 0.3,
	/// and 1.5 is clamped to 1, so this never speeds time up.
	/// </summary>
	public void SetSlowdown(float timeScale) 
	{
		_targetSlowdown = Mathf.Min(_targetSlowdown, Mathf.Clamp01(timeScale));
	}
	
	/// <summary>
	/// Sets the smoothed value straight back to normal speed, skipping the ease-out; the target is
	/// unaffected.
	/// </summary>
	public void ResetSlowdown()
	{
		_currentSlowdown = 1;
	}
	
	/// <summary>
	/// Must be called every frame to hold the zoom, because LateUpdate resets all three values
	/// after applying them.
	/// </summary>
	public void SetZoom(Vector3 position, float factor, float smoothTime = _defaultZoomSmoothTime) 
	{
		_targetZoom = factor;
		_targetZoomCamPos = position;
		_zoomSmoothTime = smoothTime;
	}
	
	// Pause/Unpause the game
	public void TogglePause(bool? force = null)
	{
        // force true always resumes, even from RUNNING. force false or null toggles between PAUSED
        // and RUNNING, and pausing also requires CanPause.
        if(GameState == State.PAUSED || (force.HasValue && force.Value))
		{
			GameState = State.RUNNING;
			StartCoroutine(MixerPauseRoutine(false));
			PopUpGUIController.Instance.Close(false);
			return;
		} 
		
		if(GameState == State.RUNNING || (force.HasValue && force.Value)) {
			if(CanPause) {
				GameState = State.PAUSED;
				StartCoroutine(MixerPauseRoutine(true));
				PopUpGUIController.Instance.Open("pause");
			} else {
				Debug.Log("GameController.CanPause is set to false.");
			}
		}
	}
	
	/// <summary>
	/// Pauses or resumes the MasterAudio mixer at the end of the frame; WaitForEndOfFrame still
	/// completes while the time scale is 0.
	/// </summary>
	private IEnumerator MixerPauseRoutine(bool pause)
	{
		yield return new WaitForEndOfFrame();
		
		if(pause) {
			MasterAudio.PauseMixer();
		} else {
			MasterAudio.UnpauseMixer();
		}
	}
	
	// Reload battle scene
	public void RestartGame()
	{ 
		// Saves only from the pause screen, because the end states already saved when the mode
		// finished. Then resets BBProgress, reports leaving and reloads the battle.
		if(!CanRestart) {
			Debug.Log("Game cannot be restarted.");
			return;
		}
		
		if(GameState == State.PAUSED) {
			Save();
		}
		
		BriraVelSystem.BBProgress = 0;
	
		SendBattleLeaveEvent();
		
		Profile.LoadBattle();
	}
	
	public void LoadLobby(bool playerGaveUp)
	{
		if(!CanExit) {
			Debug.Log("Game cannot be exited.");
			return;
		}
		
		if(GameState == State.PAUSED) {
			Save();
		}
		
		// Giving up skips the leave analytics event; every other exit sends it.
		if(!playerGaveUp) {
			SendBattleLeaveEvent();
		}
		
		BriraVelSystem.BBProgress = 0;
		
		Profile.LoadMeta();	
	}

	// Applies screenshake on the camers
	public static void SafeShakeCamera(float amplitude)
	{
        if (Instance != null)
		{
            Instance.ShakeCamera(amplitude);
        }
    }
	
	/// <summary>
	/// Amplitudes add up, so shakes that come close together stack on every shaker.
	/// </summary>
	public void ShakeCamera(float amplitude)
	{
		if (CameraShakers.Length > 0)
		{
			foreach (CameraShaker shaker in CameraShakers)
			{
				shaker.Amplitude += amplitude;
			}
		}
	}
	
	/// <summary>
	/// Turns god mode off so the finish check applies again. TogglePause(true) then resumes play if
	/// the game is paused.
	/// </summary>
	public void ForceLose(bool killBees = true)
	{
		GodModeEnabled = false;
		
		if(killBees) {
			Player.KillAllBees(true);
		}
		
		TogglePause(true);
	}
	
	public void ForceDefeatWave()
	{
		FlySpawner.ClearQueue();
		FlySpawner.KillAllFlies();
		TogglePause(true);
	}
	
	/// <summary>
	/// Refuses a second mode. WCController stays null if the prefab has no
	/// WeeklyChallengeController.
	/// </summary>
	private void InitGameMode(string prefab)
	{
		if(_gameModeController != null) {
			Debug.LogWarning("Called InitGameMode while a game mode was already active.");
			return;
		}
		
		var gameModeObject = Instantiate(Resources.Load(prefab)) as GameObject;
		gameModeObject.SetActive(true);
		
		_gameModeController = gameModeObject.GetComponent<GameModeBase>();
		WCController = gameModeObject.GetComponent<WeeklyChallengeController>();
		
		if(_gameModeController == null) {
			Debug.LogWarning("Instantiated a prefab that had no GameModeBase.");	
		}
	}
	
	/// <summary>
	/// Maps each state to its panel calls. INTRO, TUTORIAL, STOPPED and FLYINTRO leave the panels
	/// as they are.
	/// </summary>
	private void ChangeGUI()
	{
		switch(GameState) {
			case State.SETUP: {
				GUI.Enable(GUIManager.Type.BATTLE_RUNNING, true);
				GUI.Enable(GUIManager.Type.BATTLE_START, false);
			} break;
			
			case State.RUNNING: {
				GUI.Enable(GUIManager.Type.BATTLE_RUNNING, true);
			} break;
			
			case State.PAUSED: {
				GUI.Enable(GUIManager.Type.BATTLE_RUNNING, true);
				GUI.Enable(GUIManager.Type.PAUSE, false);
			} break;	
			
			case State.DEFEAT: {
				GUI.Enable(GUIManager.Type.BATTLE_DEFEAT, false);
			} break;
			
			case State.VICTORY: {
				GUI.Enable(GUIManager.Type.BATTLE_VICTORY, false);
			} break;
			
			default: {} break;
		}	
	}
	
	/// <summary>
	/// Order matters here. The combo expires before the stats are read, and TrySetScore sets
	/// IsNewRecord, which LateUpdate reads right after Save to choose victory or defeat.
	/// </summary>
	private void Save()
	{
		ComboSystem.ExpireCombo(true);
		
		Result = ComposeBattleResult(); 
		
		// The battle's end saves while still RUNNING; the pause screen's saves record no reason.
		if(GameState == State.RUNNING) {
			Stats.DefeatReason = "bees_lost";
		}
		
		AnalyticsWrapper.HoneyGain(Stats.HoneyGathered, "battle_reward");
		
		Profile.UpdateAchievements(Stats);
	
		IsNewRecord = WeeklyChallengeHelper.TrySetScore(Stats, true);
		
		Profile.GetInstance().SaveProfile(true,true,true,true);
	}
	
	/// <summary>
	/// Copies the current honey and kill count into a new object instead of changing the existing
	/// Result.
	/// </summary>
	private GameController.BattleResult ComposeBattleResult()
	{ 			
		var br = new GameController.BattleResult();
		br.BaseHoney = Player.Honey;
		br.KillCount = FlySpawner.KillCount;
		
		return br;
	}
	
	/// <summary>
	/// Time.timeScale is global, so it is restored to 1; otherwise the next scene could stay frozen
	/// or slowed.
	/// </summary>
	private void OnDestroy()
	{
		Time.timeScale = 1;
		Instance = null;
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it stops the cheer without any compile error.
	/// </summary>
	private void DoVictoryCheer()
	{
		MasterAudio.PlaySound(VictoryCheerBeesSound);
	}

	private void DoDefeatCheer()
	{
		MasterAudio.PlaySound(DefeatCheerSound);
	}

	/// <summary>
	/// Reports the bees still available, live bees plus pool size, together with the current week's
	/// ID.
	/// </summary>
	private void SendBattleLeaveEvent()
	{
		AnalyticsWrapper.Custom("WeeklyChallenge_Left", false,
			AnalyticsWrapper.Param("week_id", DataManager.GetWeeklyChallengeData().WeekID),
			AnalyticsWrapper.Param("bees_left", Player.RealBeeCount + Player.BeePoolSize)
		);
	}
}
