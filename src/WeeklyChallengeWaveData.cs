using UnityEngine;

public class WeeklyChallengeWaveData {
	public string LevelDataKey;
	public WeeklyChallengeData.WaveReward Reward;
	
	// if wave is a checkpoint, the one-based wave index ([1...N]).
	public int CheckpointWaveIndex;

	/// <summary>
	/// A zero or negative duration, difficulty or seed means GetWave fills in the default.
	/// </summary>
	public float GenerationDuration;
	public float GenerationDifficulty;
	public int GenerationSeed;
	public WeeklyChallengeData.BeeData BeeData;
	public int ItemsPerWave = -1;
}
