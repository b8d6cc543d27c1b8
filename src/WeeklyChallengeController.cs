/*
 * Runs the weekly challenge as a sequence of fly waves. Run starts one coroutine that waits for
 * the game controller, restores the saved score when resuming at a later wave and optionally plays
 * the tutorial. Then, for each wave, it queues flies and items, announces the wave with the
 * spawners paused, and updates difficulty, rescue, progress and passive score every frame until
 * the wave is cleared. Rescue and Quit are called from outside during the loop; they share
 * _rescueActive and the game state with it, and Quit ends the loop by clearing Running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriraVel;

public class WeeklyChallengeController : GameModeBase
{
	public WeeklyChallengeBottomBar BottomBar;
	public PunchAFriend PunchAFriend;

	/// <summary>
	/// Awake prepares one wipe-wave instance, and each rescue takes one from the pool.
	/// </summary>
	private const string _wipeWavePrefab = "Battle/WipeWave";
	private const string _waveAnnouncePrefab = "Battle/Modes/WeeklyChallenge/WeeklyChallengeWaveAnnouncement";

	private WeeklyChallengeWaveAnnouncement _waveAnnounce;

	public bool Running { get; private set; }

	/// <summary>
	/// WaveStartDelay is passed to the fly queue, WaveEndDelay is waited after a wave is cleared,
	/// and RescueDelay is waited before the rescue popup.
	/// </summary>
	public float WaveStartDelay;
	public float WaveEndDelay;
	public float RescueDelay;

	public int WaveIndex { get; private set; }

	/// <summary>
	/// Bee level currently applied. It is null before the first wave, so the first InitWave always
	/// sets up bees, and it is cleared when the run ends.
	/// </summary>
	private WeeklyChallengeData.BeeData _currentBeeData;

	/// <summary>
	/// Keeps the rescue popup from being opened again each frame while it is showing.
	/// </summary>
	private bool _rescueActive;

	private void Awake()
	{
		PoolingSystem.Instance.Prepare(_wipeWavePrefab, 1, false);
		_waveAnnounce = PoolingSystem.Instance.Get<WeeklyChallengeWaveAnnouncement>(_waveAnnouncePrefab);
	}

	public void Run(int StartWave = 0)
	{
		// Only one run coroutine at a time. Running is cleared when it ends, which allows another
		// Run.
		if (Running)
		{
			Debug.LogWarning("Attempted to Run WCController while it was already running.");
			return;
		}

		Running = true;
		StartCoroutine(RunRoutine(StartWave));
	}

	private IEnumerator RunRoutine(int StartWave = 0)
	{
		WeeklyChallengeData wcData = DataManager.GetWeeklyChallengeData();

		WaveGenerator waveGen = new WaveGenerator(wcData.InfiniteGenerationLevelExpression);

		while (!GameController.Instance.IsInitialized)
		{
			yield return null;
		}
		yield return new WaitForEndOfFrame();

		WaveIndex = StartWave;
		BottomBar.Setup(WaveIndex, true);

		// Resuming at wave N restores the score saved when wave N-1 was completed.
		if (WaveIndex > 0)
		{
			GameController.Instance.Player.Score = WeeklyChallengeHelper.GetSavedScoreForWave(WaveIndex - 1);
        }

        while (GameController.Instance.GameState != GameController.State.RUNNING)
        {
            yield return null;
        }      

		if (WeeklyChallengeHelper.ShouldShowBattleTutorial())
		{
            BottomBar.gameObject.SetActive(false);
			BattleTutorialIntro.Run();

			while (BattleTutorialIntro.Running)
			{
				yield return null;
			}

			// Score earned during the tutorial is discarded.
			GameController.Instance.Player.Score = 0;
			WeeklyChallengeHelper.MarkShownBattleTutorial();
			BottomBar.gameObject.SetActive(true);
		}
		if (DataManager.GetSettings().Features.PunchAFriend)
		{
			PunchAFriend.Setup(StartWave);
		}
		else
		{
			PunchAFriend.gameObject.SetActive(false);
		}
		InitWave(waveGen, WaveIndex);
		// Kept as floats so the progress ratio below is a real fraction.
		float totalFlyCount = GameController.Instance.FlySpawner.TotalFlyCount;
		float lowestFlyCount = totalFlyCount;

        // Spawners are held during the announcement, so the wave starts only after it finishes.
        GameController.Instance.FlySpawner.Paused = true;
        GameController.Instance.ItemSpawner.Paused = true;
		yield return StartCoroutine(_waveAnnounce.Run(WaveIndex, 0, false));
        GameController.Instance.FlySpawner.Paused = false;
        GameController.Instance.ItemSpawner.Paused = false;

        while (Running && !GameController.Instance.HasFinished)
		{
			GameController.Instance.FlySpawner.DifficultyModifier = wcData.GetDifficultyModifier(WaveIndex);

			// Rescue
			PlayerCore player = GameController.Instance.Player;

			if (player.OutOfBees)
			{
				// With no continues left the run ends. Otherwise the popup opens once after
				// RescueDelay, and the game stays stopped until Rescue or Quit is called.
				if (RescueGUIController.Instance.UsedAllContinues)
				{
					Quit();
				}
				else if (!_rescueActive)
				{
					yield return new WaitForSeconds(RescueDelay);

					PopUpGUIController.Instance.Open("rescue_gui");
					_rescueActive = true;
					RescueGUIController.Instance.StartRescue();
					GameController.Instance.GameState = GameController.State.STOPPED;
				}
			}

			// Uses the lowest count seen, so the bar never moves back if flies are added mid-wave.
			// For example, 20 flies with a low of 5 gives 0.75; a wave with no flies counts as
			// complete.
			lowestFlyCount = Mathf.Min(lowestFlyCount, GameController.Instance.FlySpawner.TotalFlyCount);
			var progress = totalFlyCount > 0 ? 1.0f - lowestFlyCount / totalFlyCount : 1f;
			BottomBar.SetupProgress(Mathf.Clamp01(progress));

			// A cleared wave counts only while bees remain, so a wave emptied while out of bees
			// goes through rescue instead.
			if (GameController.Instance.FlySpawner.TotalFlyCount == 0 && !player.OutOfBees)
			{
				ComboSystem.ExpireCombo(false);

				yield return new WaitForSeconds(WaveEndDelay);

				// Save wave completion score
				WeeklyChallengeHelper.SetWaveScore(WaveIndex, GameController.Instance.Player.Score);
				AnalyticsWrapper.Custom("LevelCompleted", false,
				                        AnalyticsWrapper.Param("level_id", WaveIndex));

				// Next
				WeeklyChallengeWaveData prevWave = DataManager.GetWeeklyChallengeData().GetWave(WaveIndex);
				// The reward is read from the finished wave before the index advances.
				WaveIndex++;
				GameController.Instance.Player.AddHoney(prevWave.Reward.Honey);

				InitWave(waveGen, WaveIndex);
				totalFlyCount = GameController.Instance.FlySpawner.TotalFlyCount;
				// Progress restarts from the new wave's full fly count.
				lowestFlyCount = totalFlyCount;

				BottomBar.Setup(WaveIndex, true);

                GameController.Instance.FlySpawner.Paused = true;
                GameController.Instance.ItemSpawner.Paused = true;
                // This time the announcement also shows the completed wave and its honey reward.
                yield return StartCoroutine(_waveAnnounce.Run(WaveIndex, prevWave.Reward.Honey, true));
                GameController.Instance.FlySpawner.Paused = false;
                GameController.Instance.ItemSpawner.Paused = false;
            }

            // Passive score builds up only while the game runs and flies are spawning. For
            // example, 10 per second over a 0.02 s frame adds 0.2.
            if (GameController.Instance.GameState == GameController.State.RUNNING && !GameController.Instance.FlySpawner.Paused)
            {
                player.AddScore(wcData.BaseScorePerSecond * Time.deltaTime);
                BriraVelSystem.IncrementBriraVel(Time.deltaTime);
            }

			yield return null;
		}

        // Leaves the spawners unpaused and the bee state cleared, so a later Run starts fresh.
        GameController.Instance.FlySpawner.Paused = false;
        GameController.Instance.ItemSpawner.Paused = false;
        _currentBeeData = null;
        Running = false;
    }

    /// <summary>
    /// Called when a continue is granted. It gives three bees at the bee level of the current wave,
    /// which InitWave recorded in Stats, clears the screen with a wipe wave, refills clips, closes
    /// the popup, logs the continue and resumes the game. It always returns true.
    /// </summary>
    public bool Rescue(int continuesUsed, int price, bool isVideo)
	{
		PlayerCore player = GameController.Instance.Player;
		int beeLevel = DataManager.GetWeeklyChallengeData().GetBeeData(GameController.Instance.Stats.CurrentWave).Level;
		player.AddBees(beeLevel, 3);
		player.ClearReinforceTimers();
		SpawnWipeWave();
		ReloadWeapons();
		PopUpGUIController.Instance.Close();

		AnalyticsWrapper.Custom("ContinueUsed", false,
		                        AnalyticsWrapper.Param("whatth", continuesUsed),
		                        AnalyticsWrapper.Param("whatth_string", continuesUsed.ToString()),
		                        AnalyticsWrapper.Param("isVideo", isVideo),
		                        AnalyticsWrapper.Param("price", price),
		                        AnalyticsWrapper.Param("price_string", price.ToString())
		);
		_rescueActive = false;
        GameController.Instance.GameState = GameController.State.RUNNING;


        return true;
	}

	/// <summary>
	/// Fills each non-null weapon's clip to its maximum.
	/// </summary>
	public void ReloadWeapons()
	{
		WeaponBase[] weapons = GameController.Instance.Player.WeaponController.Weapons;
		for (int i = 0; i < weapons.Length; i++)
		{
			if (weapons[i] != null)
			{
				weapons[i].RoundsInClip = weapons[i].MaxRoundsInClip;
			}
		}
	}

	/// <summary>
	/// Sets the state back to RUNNING so a pending rescue does not leave the game stopped. Clearing
	/// Running makes the run loop exit at its next check.
	/// </summary>
	public void Quit()
	{
		GameController.Instance.GameState = GameController.State.RUNNING;
		PopUpGUIController.Instance.Close();
		_rescueActive = false;
		Running = false;
		CurrentState = GameModeState.FINISHED;
	}

	/// <summary>
	/// Uses the authored level for the wave if its key resolves to a level with flies; otherwise it
	/// generates one from the wave's seed, difficulty and duration. Returns the wave duration and
	/// whether the bees were changed.
	/// </summary>
	private Tuple<float, bool> InitWave(WaveGenerator waveGen, int waveIndex)
	{
		WeeklyChallengeWaveData wave = DataManager.GetWeeklyChallengeData().GetWave(waveIndex);

		// Try to get level
		LevelData.FlyData[] levelFlies = null;
		LevelData levelData;

		if (!string.IsNullOrEmpty(wave.LevelDataKey) &&
		    DataManager.GetLevelData().TryGetValue(wave.LevelDataKey, out levelData))
		{
			levelFlies = levelData.Flies;
		}

		// Generate
		if (levelFlies == null || levelFlies.Length == 0)
		{
			// Generation receives the duration minus 3, with a final argument of 3.
			GameController.Wave generatedLevel = waveGen.GenerateWave(
				wave.GenerationDuration - 3, wave.GenerationDifficulty,
				wave.GenerationSeed, 3);

			levelFlies = generatedLevel.Flies;
		}

		GameController.Instance.FlySpawner.AddToQueue(levelFlies, true, WaveStartDelay);
		GameController.Instance.ItemSpawner.AddToQueue(true, wave.ItemsPerWave, wave.GenerationDuration);
		// Loot randomness is reseeded from the wave's seed at every wave start.
		GameController.Instance.ItemSpawner.ResetLootTableRNG(wave.GenerationSeed);
		GameController.Instance.Stats.CurrentWave = waveIndex;

		bool beesUpgraded = false;
		WeeklyChallengeData.BeeData beeData = DataManager.GetWeeklyChallengeData().GetBeeData(waveIndex);

		// Bees change only when the wave's bee level differs from the one already applied.
		if (_currentBeeData == null || beeData.Level != _currentBeeData.Level)
		{
			if (_currentBeeData != null) // Don't play sound at the start of the challenge
			{
				DarkTonic.MasterAudio.MasterAudio.PlaySound("BeeUpgradeSound");
			}

			// The music track index is the bee level minus one.
			GameController.Instance.BGController.PlayMusic(beeData.Level - 1);

			// Tops the bees up to the wave's count; for example, a count of 5 with 3 already owned
			// adds 2.
			int alreadyOwned = GameController.Instance.Player.SwapBees(beeData.Level);
			GameController.Instance.Player.AddBees(beeData.Level, beeData.Count - alreadyOwned, true);
			GameController.Instance.Player.ClearReinforceTimers();

			_currentBeeData = beeData;
			beesUpgraded = true;
		}

		BriraVelSystem.Stop();

		return Tuple.Create(wave.GenerationDuration, beesUpgraded);
	}

	private void SpawnWipeWave()
	{
		PoolingSystem.Instance.Get(_wipeWavePrefab);
	}
}
