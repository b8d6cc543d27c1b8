/*
 * Spawns pooled props at random points in SpawnArea on a randomised interval, each with a random
 * rotation, scale and velocity. Props appear singly or as a timed sequence at one point. Awake
 * prepares the pool, Update runs the cooldown, and sequence coroutines stop when the component is
 * disabled.
 */
using UnityEngine;
using System.Collections;

using BriraVel;

public class FlyingPropSpawer : MonoBehaviour
{

    private float _cooldown;

    public bool UseLocalPosition;
    public string Prefab;
    public int PrepareCount = 10;

    public Vector2 ScaleRange = Vector2.one;
    public Vector2 RotationRange = Vector2.zero;
    public Bounds VelocityBounds = new Bounds();

    public float SpawnIntervalVariance;

    public Bounds SpawnArea = new Bounds();

    public bool OnlyWhileRunning;

    public Transform PropParent;

    public Vector2 SequenceSizeRange = Vector2.one;
    public float SequenceInterval = 1.0f;

    private void Awake()
    {
        if (SpawnInterval <= 0.0f) // might be an error if mispatterned
        {
            Debug.LogWarning("FlyingPropSpawner.SpawnInterval should not be 0 or less.");
        }

        PoolingSystem.Instance.Prepare(Prefab, PrepareCount);
    }

    // Spawning logic
    public float SpawnInterval = 1.0f;
    private void Update()
    {
        // A non-positive SpawnInterval turns spawning off. OnlyWhileRunning also pauses it outside
        // the running state.
        if (SpawnInterval <= 0.0f || (OnlyWhileRunning && GameController.Instance.GameState != GameController.State.RUNNING))
        {
            return;
        }

        // Cooldown starts at 0, so the first group appears on the second update, after one
        // deltaTime has been subtracted. A long frame can loop several times and spawn several
        // groups at once.
        while (_cooldown < 0.0f)
        {
            _cooldown += SpawnInterval + Random.Range(-SpawnIntervalVariance, SpawnIntervalVariance);

            Vector3 position = Utility.RandomVectorInBounds(SpawnArea);

            // The integer Random.Range excludes its max, so (1,3) picks 1, 2 or 3. A size of 0
            // spawns nothing but still consumes the interval.
            int size = Random.Range((int)SequenceSizeRange.x, (int)(SequenceSizeRange.y + 1.0f));
            if (size == 1)
            {
                Spawn(position);
            }else if (size > 1)
            {
                StartCoroutine(SpawnSequence(position, size, SequenceInterval));
            }

            // Adds the sequence's own duration so the next group waits for this one, e.g. size 3
            // with interval 1 adds 3 seconds.
            _cooldown += SequenceInterval * size;
        }
        _cooldown -= Time.deltaTime;
    }

    private void Spawn(Vector3 position)
    {
        Quaternion rotation = Utility.RandomRotation(RotationRange);
        Vector3 scale = Vector3.one * Random.Range(ScaleRange.x, ScaleRange.y);

        Vector3 velocity = Utility.RandomVectorInBounds(VelocityBounds);

        GameObject prop = PoolingSystem.Instance.Get(Prefab, position, rotation);

        // Velocity and scale are applied only when the prop has a PropController.
        PropController pc = prop.GetComponent<PropController>();
        if (pc != null)
        {
            pc.Velocity = velocity;
            pc.Sprite.scale = scale;
        }

        Transform t = prop.transform;
        if (PropParent != null)
        {
            t.parent = PropParent;
        }
        
        // The sampled point is reapplied as a local position, relative to PropParent when that is
        // set.
        if (UseLocalPosition)
        {
            t.localPosition = position;
        }
    }

    private IEnumerator SpawnSequence(Vector3 position, int count, float interval)
    {
        WaitForSeconds delay = new WaitForSeconds(interval);
        for (int i = 0; i < count; ++i)
        {
            Spawn(position);
            yield return delay;
        }
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }
    
}
