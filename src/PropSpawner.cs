/*
 * Spawns pooled props at HorizontalOffset to the right of the spawner, spaced by random intervals
 * with random vertical jitter and random horizontal flips. A System.Random seeded from Seed drives
 * every random choice, so the same Seed repeats the same values. Awake prepares the pool and may
 * call Init, which fills the stretch from the spawner to the offset so the scene starts populated;
 * Update then adds one prop each time the cooldown runs out.
 */
using UnityEngine;

public class PropSpawner : MonoBehaviour
{
    public int PrepareCount = 10;

    public string[] PropPrefabs;
    public float Interval = 1f;
    public float IntervalVariance = 0.5f;
    public float VerticalVariance;
    public float HorizontalOffset = 61.44f;
    public int Seed;
    public bool InitOnAwake;
    public bool OnlyInBattle;

    public bool OverridePropVelocity;
    public Vector3 PropVelocity;

    /// <summary>
    /// If zero or larger, setup prefabs will only be selected up to that index in the array.
    /// </summary>
    public int SetupPrefabRange = -1;

    private Transform _transform;
    private System.Random _random;
    private float _cooldown;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
        _random = new System.Random(Seed);

        if (HorizontalOffset < 0f)
        {
            Debug.LogWarning("PropSpawner.HorizontalOffset should not be negative.");
            HorizontalOffset = 0f;
        }

        if (PropPrefabs.Length == 0)
            return;

        for (var i = 0; i < PropPrefabs.Length; i++)
            PoolingSystem.Instance.Prepare(PropPrefabs[i], PrepareCount);

        if (InitOnAwake)
            Init();
    }

    private void Update()
    {
        // The loop catches up when a long frame leaves the cooldown far below zero. When spawning
        // is paused the interval is still consumed, so skipped props are not made up later.
        while (_cooldown <= 0f)
        {
            _cooldown += RandomInterval();

            if ((OnlyInBattle && GameController.Instance.GameState != GameController.State.RUNNING) || PropPrefabs.Length == 0)
                return;

            var position = _transform.position + new Vector3(HorizontalOffset, RandomPositionY(), 0f);
            // Outside the running state the setup range of prefabs applies.
            var isSetup = GameController.Instance.GameState != GameController.State.RUNNING;

            var prop = PoolingSystem.Instance.Get<PropController>(RandomPrefab(isSetup), position);

            if (OverridePropVelocity)
                prop.Velocity = PropVelocity;

            HandleFlip(prop);
        }

        _cooldown -= Time.deltaTime;
    }

    public void Init()
    {
        if (PropPrefabs.Length == 0)
            return;

        var time = 0f;
        var velocityX = 0f;

        while (time < HorizontalOffset)
        {
            var prop = PoolingSystem.Instance.Get<PropController>(RandomPrefab(true));

            if (OverridePropVelocity)
                prop.Velocity = PropVelocity;

            velocityX = Mathf.Abs(prop.Velocity.x);
            // time is a distance: an interval of 1 at speed 10 places props about 10 units apart,
            // and a still prop counts as speed 1.
            time += RandomInterval() * (velocityX == 0f ? 1f : velocityX);

            prop.Transform.position = _transform.position + new Vector3(time, RandomPositionY(), 0f);
            HandleFlip(prop);
        }

        // Carries the overshoot past HorizontalOffset, in seconds at the last prop's speed, into the
        // first Update wait, which so ends as that prop reaches HorizontalOffset.
        _cooldown = (time - HorizontalOffset) / (velocityX == 0f ? 1f : velocityX);
    }

    private float RandomInterval()
    {
        // Uniform in the range Interval plus or minus IntervalVariance: 1 and 0.5 give values from
        // 0.5 up to 1.5.
        return Interval + IntervalVariance - ((float)_random.NextDouble() * IntervalVariance * 2f);
    }

    private string RandomPrefab(bool isSetup)
    {
        // SetupPrefabRange 2 with 5 prefabs picks from indices 0 to 2; a range past the array end
        // is clamped to its length.
        var prefabRangeMax = isSetup && SetupPrefabRange >= 0
            ? Mathf.Min(PropPrefabs.Length, SetupPrefabRange + 1)
                : PropPrefabs.Length;
        var index = _random.Next(prefabRangeMax);
        return PropPrefabs[index];
    }

    private float RandomPositionY()
    {
        return VerticalVariance - ((float)_random.NextDouble() * VerticalVariance * 2f);
    }

    private void HandleFlip(PropController prop)
    {
        if (prop.AllowFlipping)
        {
            prop.Transform.localScale = _random.Next(2) == 0
                ? Vector3.one
                : new Vector3(-1f, 1f, 1f);
        }
    }
}
