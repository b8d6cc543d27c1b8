/*
 * Spawns enemy flies into a band of ±VerticalScale around the spawner and tracks which are still
 * alive. Entries added with AddToQueue are sorted by SpawnTime when marked dirty. Each Update pops
 * every entry whose SpawnTime the spawner's Timer has reached, and Timer advances only while
 * entries remain. Removed flies count as kills; once a wave has kills and no fly is left, Timer
 * jumps ahead so the next entry spawns at once. Spawns come from the pooling system, and
 * OnFlySpawn is told about each one.
 */
using System;
using System.Collections.Generic;
using BriraVel;
using UnityEngine;

public class FlySpawner : MonoBehaviour
{
    /// <summary>
    /// Multiplies the rate Timer advances at; a value of 2 makes queued entries arrive twice as
    /// fast.
    /// </summary>
    public float TimerScale = 1f;
    /// <summary>
    /// Passed to each spawned fly's Setup.
    /// </summary>
    public float DifficultyModifier = 1f;
    /// <summary>
    /// Half-height of the spawn band; an Altitude of ±1 lands on its edges.
    /// </summary>
    public float VerticalScale;
    /// <summary>
    /// Called after each spawn, once the fly has been set up.
    /// </summary>
    public Action<FlyBase> OnFlySpawn;

    private CustomStack<LevelData.FlyData> _spawnQueue;
    private List<EntityBase> _currentFlies;
    /// <summary>
    /// Set by AddToQueue so the next Update re-sorts the queue before spawning from it.
    /// </summary>
    private bool _dirty;
    /// <summary>
    /// Kills since the last ClearQueue; gates the instant-spawn rule in Update.
    /// </summary>
    private int _waveKillCount;

    public Transform Transform { get; private set; }

    public float Timer { get; private set; }

    public int QueueSize { get { return _spawnQueue != null ? _spawnQueue.Count : 0; } }

    // returns the time until the first fly to be spawned in the queue
    public float QueueDuration
    {
        get
        {
            // Returns 0 when there is no queue or no entry, or when the entry's time has already
            // passed.
            if (_spawnQueue == null)
                return 0f;

            var entry = _spawnQueue.PeekFirst();
            return entry == null ? 0f : Mathf.Max(0f, entry.SpawnTime - Timer);
        }
    }

    public int CurrentFlyCount { get { return _currentFlies.Count; } }

    public int TotalFlyCount { get { return QueueSize + CurrentFlyCount; } }

    public int KillCount { get; private set; }

    public bool Paused { get; set; }

    private void Awake()
    {
        Transform = GetComponent<Transform>();
        _spawnQueue = new CustomStack<LevelData.FlyData>();
        _currentFlies = new List<EntityBase>();
    }

    private void Update()
    {
        if (!Profile.Loaded || Paused)
            return;
        SortQueue();

        // iterate through current alive flies updating them and checking the kill limits
        var i = 0;
        while (i < _currentFlies.Count)
        {
            EntityBase entity = _currentFlies[i];
            // A fly that is null, inactive in the hierarchy or no longer alive leaves the list and
            // counts as a kill, whichever of these applied.
            if (entity == null || !entity.gameObject.activeInHierarchy || !entity.Health.IsAlive)
            {
                _currentFlies.RemoveAt(i);
                ++KillCount;
                ++_waveKillCount;
                continue;
            }
            ++i;
        }

        // Spawning below runs only while RUNNING, but kill tracking above runs in every state.
        // Example of the instant spawn: with Timer at 3, the next entry at 10 and no flies left
        // after a kill, Timer jumps to 10 and that entry spawns this frame.
        if (GameController.Instance.GameState != GameController.State.RUNNING)
            return;

        // DEBUG
        if (Input.GetKeyDown(KeyCode.L))
        {
            // L spawns a random fly at difficulty 0. With LeftShift held, each key below spawns
            // one prefab by path at the spawner's x and a random height.
            var lottery = RandomFlyLottery();
            var prefab = BriraVel.DataManager.GetBattleFlyPrefab(lottery.Get());
            Spawn(prefab);
        }
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
                Spawn("Enemies/FlyParasite");
            if (Input.GetKeyDown(KeyCode.Alpha2))
                Spawn("Enemies/FlySoldier");
            if (Input.GetKeyDown(KeyCode.Alpha3))
                Spawn("Enemies/FlySergeant");
            if (Input.GetKeyDown(KeyCode.Alpha4))
                Spawn("Enemies/FlyBoom");
            if (Input.GetKeyDown(KeyCode.Alpha5))
                Spawn("Enemies/FlySpeeder");
            if (Input.GetKeyDown(KeyCode.Q))
                Spawn("Enemies/FlyBaby");
            if (Input.GetKeyDown(KeyCode.W))
                Spawn("Enemies/FlyGas");
            if (Input.GetKeyDown(KeyCode.E))
                Spawn("Enemies/FlyMad");
            if (Input.GetKeyDown(KeyCode.R))
                Spawn("Enemies/FlyMissile");
            if (Input.GetKeyDown(KeyCode.T))
                Spawn("Enemies/FlyMessy");
            if (Input.GetKeyDown(KeyCode.A))
                Spawn("Enemies/FlyOfficer");
            if (Input.GetKeyDown(KeyCode.S))
                Spawn("Enemies/FlyMonster");
            if (Input.GetKeyDown(KeyCode.D))
                Spawn("Enemies/FlyBomber");
            if (Input.GetKeyDown(KeyCode.F))
                Spawn("Enemies/FlyColonel");
        }
        // DEBUG

        if (_spawnQueue.Count > 0)
        {
            // let's spawn again instantly if there are no flies AND we killed flies in this wave
            if (_currentFlies.Count == 0 && _waveKillCount > 0)
                Timer = _spawnQueue.Peek().SpawnTime;
            // pull new entries from the queue
            while (_spawnQueue.Count > 0 && _spawnQueue.Peek().SpawnTime <= Timer)
                Spawn(_spawnQueue.Pop());
            // Player slowdown runs the queue clock at a quarter speed: a 0.1 s frame with
            // TimerScale 1 adds 0.025. Timer is advanced after the pop loop, so an entry reached
            // now spawns on the next Update.
            float slow = (GameController.Instance.Player.HasSlowdown ? 0.25f : 1f);
            Timer += Time.deltaTime * TimerScale * slow;
        }
    }

    /// <summary>
    /// Adds the input entity to the private list of tracked flies.
    /// It can be used to let it tracked by the FlySpawner like the others
    /// </summary>
    /// <param name="entity">Entity that will be tracked by the FlySpawner</param>
    public void AddEntityToList(EntityBase entity)
    {
        _currentFlies.Add(entity);
    }

    public void KillAllFlies()
    {
        // Kill(false) is applied to every tracked fly; each leaves the list on a later Update once
        // it is no longer alive.
        for (var i = 0; i < _currentFlies.Count; ++i)
            _currentFlies[i].Health.Kill(false);
    }

    public float RandomSpawnY(float margin = 0f)
    {
        // With VerticalScale 4 and margin 1 the result lies between -3 and 3; it is not offset by
        // the spawner's y.
        var max = VerticalScale - margin;
        return UnityEngine.Random.Range(-max, max);
    }

    public void ClearQueue()
    {
        // Also resets the queue clock and wave kills, so the next wave starts from SpawnTime 0
        // without an instant jump.
        _spawnQueue.Clear();
        Timer = 0f;
        _waveKillCount = 0;
    }

    public void AddToQueue(LevelData.FlyData[] entries, bool clear, float delay = 0f, float? cutToDuration = null)
    {
        if (clear)
            ClearQueue();

        for (var i = 0; i < entries.Length; ++i)
        {
            // With cutToDuration set, entries scheduled after it are dropped. Stored entries are
            // copies made with Copy(0f, delay).
            if (cutToDuration != null && entries[i].SpawnTime > cutToDuration.Value)
                continue;

            _spawnQueue.Push(entries[i].Copy(0f, delay), true);
            var prefab = BriraVel.DataManager.GetBattleFlyPrefab(entries[i].ID);
            // Asks PoolingSystem to prepare 10 instances of each entry's prefab.
            PoolingSystem.Instance.Prepare(prefab, 10, false);
        }
        _dirty = true;
    }

    public static LevelData.FlyData[] GenerateRandomEntries(int count, float duration, int difficulty, List<string> whiteList = null)
    {
        var entries = new LevelData.FlyData[count];

        var lottery = RandomFlyLottery(difficulty, whiteList);
        // Entries are evenly spaced: count 4 over duration 10 gives SpawnTimes 0, 2.5, 5 and 7.5.
        // A duration of 0 or less puts all of them at 0. Altitude is random in -1..1 and is later
        // scaled by VerticalScale.
        var timeScale = (duration > 0f ? (duration / count) : 0f);
        for (var i = 0; i < count; ++i)
        {
            entries[i] = new LevelData.FlyData
            {
                SpawnTime = i * timeScale,
                ID = lottery.Get(),
                Altitude = UnityEngine.Random.Range(-1f, 1f)
            };
        }
        return entries;
    }

    public static KeyLottery RandomFlyLottery(int difficulty = 0, List<string> whiteList = null)
    {
        var lottery = new KeyLottery();
        // Each weight is its base value plus difficulty, so higher difficulty evens out the odds:
        // at 0 soldier beats colonel 100 to 2, at 100 it is 200 to 102. whiteList is handed to
        // each AddKey call.
        lottery.AddKey(100 + difficulty, "fly_soldier", whiteList);                 // common
        lottery.AddKey(50 + difficulty, "fly_parasite", whiteList);                 // common
        lottery.AddKey(25 + difficulty, "fly_speeder", whiteList);                  // common
        lottery.AddKey(20 + difficulty, "fly_sergeant", whiteList);                 // common
        lottery.AddKey(20 + difficulty, "fly_boom", whiteList);                     // common
        lottery.AddKey(20 + difficulty, "fly_mad", whiteList);                      // common
        lottery.AddKey(12 + difficulty, "fly_officer", whiteList);                  // common
        lottery.AddKey(2 + difficulty, "fly_colonel", whiteList);                   // held off
        lottery.AddKey(5 + difficulty, "fly_messy", whiteList);                     // common
        lottery.AddKey(2 + difficulty, "fly_monster", whiteList);                   // held off
        lottery.AddKey(12 + difficulty, "fly_gas", whiteList);                      // common
        lottery.AddKey(8 + difficulty, "fly_missile", whiteList);                   // common
        lottery.AddKey(3 + difficulty, "fly_bomber", whiteList);                    // held off

        return lottery;
    }

    private string PickRandom(List<Tuple<float, string>> options, System.Random rng)
    {
        if (options.Count == 0)
            return string.Empty;

        var weightSum = 0f;
        for (var i = 0; i < options.Count; ++i)
            weightSum += options[i]._1;

        var number = (float)rng.NextDouble() * weightSum;
        var accumulator = 0f;
        for (var i = 0; i < options.Count - 1; ++i)
        {
            accumulator += options[i]._1;
            if (number < accumulator)
                return options[i]._2;
        }
        return options[options.Count - 1]._2;
    }

    public FlyBase Spawn(LevelData.FlyData entry)
    {
        // Queued spawns are anchored: Altitude times VerticalScale is an offset from the spawner.
        // With VerticalScale 4, Altitude 0.5 and the spawner at y 1, the fly appears at y 3.
        var position = new Vector3(0f, VerticalScale * entry.Altitude, 0f);
        var prefab = BriraVel.DataManager.GetBattleFlyPrefab(entry.ID);
        var entity = SpawnInternal(prefab, position, true);
        // The second Setup argument is true only while Time.timeScale is at most 1.
        entity.Setup(DifficultyModifier, Time.timeScale <= 1f);

        if (OnFlySpawn != null)
            OnFlySpawn(entity);

        return entity;
    }

    public FlyBase Spawn(string prefab, Vector3? position = null, bool doBurst = false)
    {
        // Unlike queued spawns, a given position is used as a world position. Without one, the fly
        // appears at the spawner's x and a random height inside its SpawnAreaMargin.
        var entity = SpawnInternal(prefab, position);
        entity.Setup(DifficultyModifier, doBurst);

        if (OnFlySpawn != null)
            OnFlySpawn(entity);

        return entity;
    }

    private FlyBase SpawnInternal(string prefab, Vector3? position = null, bool anchor = false)
    {
        var entity = PoolingSystem.Instance.Get<FlyBase>(prefab);

        Vector3 finalPosition = position != null ? position.Value : new Vector3(Transform.position.x, RandomSpawnY(entity.SpawnAreaMargin), 0f);
        if (anchor)
            finalPosition += Transform.position;
        entity.transform.position = finalPosition;

        // Every spawned fly joins the tracked list, so it counts toward CurrentFlyCount and later
        // KillCount.
        _currentFlies.Add(entity);

        return entity;
    }

    private void SortQueue()
    {
        if (_dirty)
        {
            // Orders entries by descending SpawnTime. Update's pop loop stops at the first peeked
            // entry that is still in the future.
            _spawnQueue.Sort((x, y) => y.SpawnTime.CompareTo(x.SpawnTime));
            _dirty = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Once the game has finished, bees entering the spawner's trigger are left alone; before
        // that, any BeeController touching it is killed.
        if (GameController.Instance.HasFinished)
            return;

        var bee = collider.GetComponent<BeeController>();
        if (bee != null)
            bee.Health.Kill();
    }

    private void OnDrawGizmos()
    {
        // Draws the spawn band edges in the editor, at the spawner's y ± VerticalScale across x
        // -100..100.
        var y = this.transform.position.y;
        Gizmos.color = Color.magenta;
        Gizmos.DrawLine(new Vector3(-100f, y + this.VerticalScale, 0), new Vector3(100f, y + this.VerticalScale, 0));
        Gizmos.DrawLine(new Vector3(-100f, y - this.VerticalScale, 0), new Vector3(100f, y - this.VerticalScale, 0));
    }
}
