/*
 * Settings for the weekly challenge: twenty handcrafted waves plus rules for endless waves after
 * them. GetWave fills any unset wave fields from defaults. The checkpoint helpers walk the wave
 * table backward or forward to find where a player resumes, and they read checkpoint values as
 * indexes into Waves, so they depend on the table's order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BriraVel;
using System.Linq;

public class WeeklyChallengeData {
	public const float RescueTimeout = 8;
	
	[System.Serializable]
	public class BeeData {
		public int Level;
		public int Count;
	}
	
	[System.Serializable]
	public class WaveReward {
		public int Honey;
	}
	
	public int FacebookInviteReward;
	public int FacebookChallengeReward;

	public int HoneyPerWaveMaximum; // for all players in a wave. 0 = unlimited
	public string RegionID = "meadows"; // for now, hard coded
	public int WeekID = 1;
	public int WeekSeedOffset = 2;
	public float BaseScorePerSecond = 1f;
	public WeeklyChallengeWaveData[] Waves = new List<WeeklyChallengeWaveData>().ToArray();
	public WeeklyChallengeWaveData[] DebugWaves = new List<WeeklyChallengeWaveData>().ToArray();
	
	public float BeeRespawnTime = 10;
	
	public string CreatorFacePath = "https://static.studio.example/creator.png";
	public string CreatorName = "LEVELSMITH";
	public float RescuePurityRestoration = 0.5f;
	public int RescueBeeLevel = 4;
	public int FacebookFirstConnectReward = 21;
	
	public int BaseHoneyPerWave = 100;
	public int HoneyPerWaveIncrement = 5;
	public int DefaultItemsPerWave = 3;
	public BeeData DefaultBeeData = new BeeData { Level = 2, Count = 8 };
	
	public float DefaultGenerationDuration = 30f;
	public float InfiniteGenerationDuration = 60f;
	public string InfiniteGenerationLevelExpression = "^level";
	
	public float DefaultGenerationDifficultyIncrement = 0.25f;
	public float InfiniteBaseGenerationDifficulty = 15f;
	public float InfiniteGenerationDifficultyIncrement = 1f;
	
	public float DifficultyModifierIncrement = 0.05f;
	
	public int RelativePlayerOffsetOnLeaderboard = 2;

	public WeeklyChallengeData() {
		// Field initializers run before this body, so the seed comes from WeekID 1 plus offset 2,
		// and the same pair always gives the same seed; it is stored once and not recomputed if
		// WeekID changes later.
		WeekBaseSeed = new System.Random(WeekID + WeekSeedOffset).Next();
		
		Waves = new WeeklyChallengeWaveData[] {
			new WeeklyChallengeWaveData { LevelDataKey = "level_01", BeeData = new BeeData { Level = 5, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_02", BeeData = new BeeData { Level = 5, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_03", BeeData = new BeeData { Level = 5, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_04", BeeData = new BeeData { Level = 6, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_05", BeeData = new BeeData { Level = 6, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_06", BeeData = new BeeData { Level = 6, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_07", CheckpointWaveIndex = 6, BeeData = new BeeData { Level = 6, Count = 6 } }, // checkpoint after wave 5
			new WeeklyChallengeWaveData { LevelDataKey = "level_08", BeeData = new BeeData { Level = 6, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_09", CheckpointWaveIndex = 8, BeeData = new BeeData { Level = 6, Count = 6 } }, // checkpoint after wave 7
			new WeeklyChallengeWaveData { LevelDataKey = "level_10", BeeData = new BeeData { Level = 6, Count = 6 } },
			new WeeklyChallengeWaveData { LevelDataKey = "level_11", CheckpointWaveIndex = 10}, // checkpoint after wave 9
			new WeeklyChallengeWaveData { LevelDataKey = "level_12"},
			new WeeklyChallengeWaveData { LevelDataKey = "level_13", CheckpointWaveIndex = 12}, // checkpoint after wave 11
			new WeeklyChallengeWaveData { LevelDataKey = "level_14"},
			new WeeklyChallengeWaveData { LevelDataKey = "level_15", CheckpointWaveIndex = 14}, // checkpoint after wave 13
			new WeeklyChallengeWaveData { LevelDataKey = "level_16"},
			new WeeklyChallengeWaveData { LevelDataKey = "level_17", CheckpointWaveIndex = 16}, // checkpoint after wave 15
			new WeeklyChallengeWaveData { LevelDataKey = "level_18"},
			new WeeklyChallengeWaveData { LevelDataKey = "level_19"},
			new WeeklyChallengeWaveData { LevelDataKey = "level_20"},
		};
		// Both fields refer to the same array.
		DebugWaves = Waves;
	}
	
	public int WeekBaseSeed {get; private set;}
	
	// wave index can be 0..Waves.Length or later
	public WeeklyChallengeWaveData GetWave(int index) {
		// Negative indexes act as 0. Handcrafted waves are filled in place, so defaults stick to
		// the stored entry; later indexes get a new object on each call.
		index = Mathf.Max(0, index);
		WeeklyChallengeWaveData wave = index < Waves.Length ? Waves[index] : new WeeklyChallengeWaveData();
		
		if (wave.GenerationDifficulty <= 0) {
			if (index < Waves.Length) {
				// if we're inside the handcrafted levels
				wave.GenerationDifficulty = (index + 1) * DefaultGenerationDifficultyIncrement;
			} else {
				// if we're in procedural generation waves
				int infiniteIndex = index - Waves.Length;
				// With 20 handcrafted waves, index 22 gives infiniteIndex 2 and difficulty 15 + 2
				// × 1 = 17, while handcrafted index 2 gets 3 × 0.25 = 0.75.
				wave.GenerationDifficulty = InfiniteBaseGenerationDifficulty + infiniteIndex * InfiniteGenerationDifficultyIncrement;
			}
		}
		if (wave.ItemsPerWave < 0) {
			wave.ItemsPerWave = DefaultItemsPerWave;
		}
		if (wave.GenerationSeed == 0) {
			// Each wave gets its own seed, repeated for the same week seed.
			wave.GenerationSeed = this.WeekBaseSeed + index;
		}
		if (wave.GenerationDuration <= 0) {
			if (index < Waves.Length) {
				wave.GenerationDuration = DefaultGenerationDuration;
			} else {
				wave.GenerationDuration = InfiniteGenerationDuration;
			}
		}
		if (wave.Reward == null) {
			// Index 22 gets 100 + 22 × 5 = 210 honey, lowered to HoneyPerWaveMaximum when that is
			// positive.
			int honey = BaseHoneyPerWave + index * HoneyPerWaveIncrement;
			if (HoneyPerWaveMaximum > 0) {
				honey = Mathf.Min(HoneyPerWaveMaximum, honey);
			}
			wave.Reward = new WaveReward { Honey = honey };
		}
		return wave;
	}

	/// <summary>
	/// Returns the zero-based wave to resume at by walking back to the nearest entry with a
	/// checkpoint and subtracting one from its value. Wave 9 finds level_09's 8 and gives 7, waves
	/// 0 to 5 give 0, and any index past the table acts as the last wave, giving 15.
	/// </summary>
	public int GetCheckpoint(int wave) {
		wave = Mathf.Min(wave, Waves.Length - 1);
		for (int i=wave; i >= 0; i--) {
			int checkpoint = Waves[i].CheckpointWaveIndex;
			if (checkpoint > 0) {
				return checkpoint - 1; // subtraction intentional
			}
		}
		return 0;
	}
	
	/// <summary>
	/// Scans entries at indexes below the current checkpoint for an earlier one. Wave 9 has current
	/// checkpoint 7, the scan finds Waves[6] with 6, and 5 is returned; wave 7 has current
	/// checkpoint 5 and nothing earlier, so 0.
	/// </summary>
	public int GetPreviousCheckpoint(int wave) {
		int checkpoint = this.GetCheckpoint(Mathf.Min(wave, this.Waves.Length - 1));
		if (checkpoint != 0) {
			for (int i=checkpoint; i > 0; i--) {
				int previousCheckpoint = this.Waves[i].CheckpointWaveIndex;
				if (previousCheckpoint > 0 && checkpoint > previousCheckpoint) {
					return previousCheckpoint - 1; // subtraction intentional
				}
			}
		}
		return 0;
	}

	// next checkpoint wave, and that checkpoint's index
	public Tuple<int, int> GetNextCheckpoint(int wave) {
		// Wave 9 checks from index 10 and returns (10, 10); wave 17 or later finds no checkpoint
		// and returns (-1, -1).
		wave = Mathf.Min(wave + 1, Waves.Length - 1); // next wave because checkpoint adds one
		for (int i=wave; i < Waves.Length; i++) {
			int checkpoint = Waves[i].CheckpointWaveIndex;
			if (checkpoint > 0) {
				return Tuple.Create(checkpoint, i);
			} 
		}
		return Tuple.Create(-1, -1);
	}
	
	/// <summary>
	/// Waves without bee data inherit from the nearest earlier wave that has it, so every wave from
	/// index 10 on uses index 9's level 6 with count 6. The default only applies when the search
	/// finds nothing, as with negative waves.
	/// </summary>
	public BeeData GetBeeData(int wave) {
		wave = Mathf.Min(wave, Waves.Length - 1);
		for (int i=wave; i >= 0; i--) {
			var beedata = Waves[i].BeeData;
			if (beedata != null) {
				return beedata;
			}
		}
		return DefaultBeeData;
	}

	public float GetDifficultyModifier(int wave) {
		// Integer division happens first: wave 25 gives 2 steps and 1 + 2 × 0.05 = 1.1, while
		// waves 0 to 9 give 1.
		return 1f + Mathf.FloorToInt((float)(wave / 10)) * DifficultyModifierIncrement;
	}
}
