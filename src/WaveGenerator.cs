using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BriraVel;
using System.Text.RegularExpressions;

/// <summary>
/// Builds waves by sampling fly entries from level layouts whose keys match a regex, keeping a fly
/// with a chance tied to its difficulty until the target difficulty is reached.
/// </summary>
public class WaveGenerator {
    sealed class SpawnSet {
        public SpawnSet(LevelData.FlyData[] entries) {
            Entries = entries;

            for (int i = 0; i < entries.Length; i++) {
                FlyData data;

                if (DataManager.GetFlyData().TryGetValue(entries[i].ID, out data)) {
                    TotalDifficulty += data.Difficulty;
                }
            }

            if (entries.Length > 0) {
                // An empty layout keeps an average of zero, so it sorts to the front of the list.
                AverageDifficulty = TotalDifficulty / entries.Length;
            }
        }

        public LevelData.FlyData[] Entries { get; private set; }
        public float TotalDifficulty { get; private set; }
        public float AverageDifficulty { get; private set; }
    }

    private List<SpawnSet> sourceSpawnSets = new List<SpawnSet>();

    public WaveGenerator(string spawnSetRegex) {
        Regex regex = new Regex(spawnSetRegex);

        foreach (KeyValuePair<string, LevelData> levelData in DataManager.GetLevelData()) {
            if (regex.Match(levelData.Key).Success) {
                sourceSpawnSets.Add(new SpawnSet(levelData.Value.Flies));
            }
        }

        // Sorted ascending by average difficulty, so a low index picks easier layouts.
        sourceSpawnSets.Sort((a, b) => a.AverageDifficulty.CompareTo(b.AverageDifficulty));
    }

    /// <summary>
    /// Generates a wave of fly entries
    /// </summary>
    /// <param name="duration">The intended duration of the wave</param>
    /// <param name="adjDiff">The intended difficulty of the wave</param>
    /// <param name="seed">The currently used random seed</param>
    /// <param name="startDelay">An optional delay for the flies within the wave (should be sufficient for the flies near the end to spawn)</param>
    public GameController.Wave GenerateWave(float duration, float adjDiff, int seed, float startDelay = 0.0f) {
        List<LevelData.FlyData> flies = new List<LevelData.FlyData>();

        adjDiff = Mathf.Max(0.01f, adjDiff);

        if (sourceSpawnSets.Count == 0) {
            Debug.LogWarning("WaveGenerator sourceSpawnSet was empty.");
            return new GameController.Wave() { Flies = flies.ToArray() };
        }

        // Squaring the seed means seed and -seed give the same sequence.
        System.Random randomizer = new System.Random(seed * seed);
        // Copies the list so the source stays intact across calls.
        List<SpawnSet> spawnSets = sourceSpawnSets.GetRange(0, sourceSpawnSets.Count);

        // the integer target difficulty of the resulting wave
        int waveTargetDifficulty = (int)(adjDiff * 100.0f * duration);

        // the total accumulated difficulty of this wave
        int totalWaveDifficulty = 0;
        int iterations = 0;

        CustomStack<LevelData.FlyData> activeSet = null;
        List<LevelData.FlyData> usedSet = new List<LevelData.FlyData>();

        int cycleCount = 0;
        const int cycleLimit = 100000;

        // Stops at the target, at the cycle cap, or if the set list empties, so a target that
        // cannot be reached still ends.
        while (totalWaveDifficulty < waveTargetDifficulty && cycleCount < cycleLimit && spawnSets.Count > 0) {
            if (activeSet == null || activeSet.Count == 0) {
                // select a spawnSet based on the adjDiff and the sorted list of the sourceSpawnSets
                // calc a float value x, for 0 <= x <= 1, where 0 = potential spawn set of low difficulty entries,
                // to 1 = potential entry of high difficulty entries
                float quotient = (float)randomizer.NextDouble();

                // bias the quotient by the difficulty value (i.e. as lower the difficulty, as lower the quotient)
                float biasedQuotient = quotient * Mathf.Min(1.0f, Mathf.Max(0.1f, adjDiff / 10.0f));

                // now convert the quotient into an index for the sorted list of source sets
                int spawnSetIndex = Mathf.Clamp((int)(biasedQuotient * spawnSets.Count), 0, spawnSets.Count - 1);

                // create a list copy of the selected spawn set
                List<LevelData.FlyData> entries = new List<LevelData.FlyData>(spawnSets[spawnSetIndex].Entries);

                // sort the entries by the spawn time
                entries.Sort((a, b) => b.SpawnTime.CompareTo(a.SpawnTime));

                // create a custom stack (for faster popping instead of removing from a list)
                activeSet = new CustomStack<LevelData.FlyData>(entries);

                // apply the used set to the wave and clear it for reuse
                ApplyFlySet(flies, usedSet, duration, startDelay);
                usedSet.Clear();

                iterations++;
            }

            if (activeSet.Count > 0) {
                LevelData.FlyData droppedFly = activeSet.Pop();

                FlyData flyData;

                if (BriraVel.DataManager.GetFlyData().TryGetValue(droppedFly.ID, out flyData)) {
                    // extract the fly difficulty, defaulting the min to 1
                    float flyDifficulty = Mathf.Max(1.0f, flyData.Difficulty / 100.0f);

                    // calc the chance using the fly's difficulty divided by the targeted wave difficulty
                    float chance = flyDifficulty / adjDiff;

                    // the chance should be adjusted relative to the wave's target difficulty vs the fly's difficulty
                    if (chance > 5.0f) {
                        // For very hard flies the chance drops with difficulty, e.g. adjDiff 1 and
                        // fly difficulty 10 give 1/6.
                        chance = adjDiff / (flyDifficulty - 4);
                    } else if (chance > 1.0f) {
                        chance = 1.0f;
                    }

                    // random chance to actually use the fly based on the above chance
                    if (UnityEngine.Random.value < chance) {
                        totalWaveDifficulty += flyData.Difficulty;
                        usedSet.Add(droppedFly);
                    }
                } else {
                    Debug.LogWarning("GenerateFlyWave, could not find fly type: " + droppedFly.ID);
                }
            }

            cycleCount++;
        }

        // Flushes the last partially used layout.
        ApplyFlySet(flies, usedSet, duration, startDelay);

        // the flies are adjusted to match the duration, and additionally appended to the wave set

        if (cycleCount == cycleLimit) {
            Debug.LogWarning("GenerateWave cycle limit exceeded. (" + cycleLimit + ")");
        }

        if (spawnSets.Count == 0) {
            Debug.LogWarning("GenerateWave ran out of spawn sets during generation.");
        }

        return new GameController.Wave() { Flies = flies.ToArray() };
    }

    /// <summary>
    /// Validates flies against a set of flies, adjusting the spawn time into the supplied duration
    /// </summary>
    /// <param name="dst">Destination list for the valid, adjust flies</param>
    /// <param name="set">The source set of flies</param>
    /// <param name="duration">The duration for which the set will be adjusted to</param>
    /// <param name="startDelay">An optional for the spawn times of the adjusted set</param>
    static void ApplyFlySet(List<LevelData.FlyData> dst, List<LevelData.FlyData> set, float duration, float startDelay) {
        if (set.Count == 0) {
            return;
        }

        float firstSpawnTime = set[0].SpawnTime;
        float lastSpawnTime = set[set.Count - 1].SpawnTime;

        // Stretches the span from first to last kept spawn time onto duration, e.g. times 2..6
        // with duration 8 give a factor of 2; a span of zero leaves times unscaled.
        float quotient = lastSpawnTime > firstSpawnTime ? duration / (lastSpawnTime - firstSpawnTime) : 1.0f;

        for (int i = 0; i < set.Count; i++) {
            // Works on a copy so the layout data shared between waves is not changed.
            LevelData.FlyData entry = set[i].Copy(0, 0);

            // adjust the spawn time to fit into the duration
            // do not divide through 0
            entry.SpawnTime = (entry.SpawnTime - firstSpawnTime) * quotient + firstSpawnTime;

            // Entries that land before startDelay are dropped.
            if (entry.SpawnTime >= startDelay) {
                dst.Add(entry);
            }
        }

        // The whole destination is sorted by descending spawn time after every append.
        dst.Sort((a, b) => b.SpawnTime.CompareTo(a.SpawnTime));
    }
}
