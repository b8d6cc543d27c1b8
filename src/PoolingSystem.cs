/*
 * Keeps one stack of inactive instances for each Resources path and hands them out, creating a
 * copy of the cached prefab when a stack is empty and the pool type allows it. Every object
 * returned by Get gets a PoolAnchor bound to that path's stack, and the static Release uses it to
 * put the object back. Loaded prefabs are cached and set inactive, so new copies start inactive
 * until PoolAnchor.__setup activates them. Awake must run before any call, because it creates both
 * dictionaries and sets Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolingSystem : MonoBehaviour
{
    private Dictionary<string, Stack<GameObject>> _pools;
    private Dictionary<string, Object> _resources;
    private int _counter;
    private int _initFrame;

    public static PoolingSystem Instance { get; private set; }
    /// <summary>
    /// Frames elapsed since Awake; for example, Awake on frame 100 and a current frame of 130 gives
    /// 30.
    /// </summary>
    public int Frame { get { return Time.frameCount - _initFrame; } }

    //
    // MonoBehaviour
    //

    void Awake()
    {
        Instance = this;
        _pools = new Dictionary<string, Stack<GameObject>>();
        _resources = new Dictionary<string, Object>();
        _initFrame = Time.frameCount;
    }


    //
    //  Core
    //

    public GameObject Get(string prefab, Vector3? position = null, Quaternion? rotation = null,
        PoolType type = PoolType.MANDATORY, bool retainTransform = false)
    {
        var pool = _getPool(prefab);
        GameObject gameObject = null;

        if (pool.Count > 0)
        {
            gameObject = pool.Pop();
        }
        else if (type == PoolType.MANDATORY || type == PoolType.SUPRESS_WARNING)
        {
            var resource = _getResource(prefab);
            gameObject = Instantiate(resource) as GameObject;
        }
        else
        {
            // Any other PoolType returns null on an empty stack instead of creating an object.
            return null;
        }

        // With retainTransform set, the object keeps its current pose; otherwise missing values
        // fall back to the origin and identity rotation.
        if (!retainTransform)
        {
            var transform = gameObject.GetComponent<Transform>();
            transform.position = position.HasValue ? position.Value : Vector3.zero;
            transform.rotation = rotation.HasValue ? rotation.Value : Quaternion.identity;
        }

        // Adds an anchor the first time an object is handed out; __setup then binds it to this
        // prefab's stack.
        var anchor = gameObject.GetComponent<PoolAnchor>() ?? gameObject.AddComponent<PoolAnchor>();
        anchor.__setup(pool);

        return gameObject;
    }

    public T Get<T>(string prefab, Vector3? position = null, Quaternion? rotation = null,
        PoolType type = PoolType.MANDATORY, bool retainTransform = false) where T : Component
    {
        var gameObject = Get(prefab, position, rotation, type, retainTransform);
        // Returns null both when no object was produced and when the object lacks a T component.
        return gameObject == null ? null : gameObject.GetComponent<T>();
    }

    public void Prepare(string prefab, int count, bool force = false)
    {
        if (count <= 0)
        {
            return;
        }

        var pool = _getPool(prefab);
        var resource = _getResource(prefab);
        // Without force, only the shortfall is created: count 5 with 3 already pooled creates 2,
        // and a pool already at or above count creates none. With force, count new objects are
        // always added.
        var countForCreation = force ? count : count - pool.Count;

        for (int n = 0; n < countForCreation; ++n)
        {
            var gameObject = (Instantiate(resource) as GameObject);

            // Copies of the inactive cached prefab start inactive; switching them on once lets
            // their components run Awake and OnEnable before they are stored inactive.
            if (!gameObject.activeInHierarchy)
            {
                gameObject.SetActive(true);
            }

            gameObject.SetActive(false);
            pool.Push(gameObject);
        }
    }

    public static void Release(GameObject gameObject)
    {
        var anchor = gameObject.GetComponent<PoolAnchor>();

        // Objects without a bound anchor, such as ones made by Prepare and never handed out by
        // Get, are destroyed instead of pooled.
        if (anchor == null || !anchor.HasAnchoredPool)
        {
            Debug.LogWarning("No PoolAnchor found or it was missing the achored pool, destroying the object instead.");
            Destroy(gameObject);
        }
        else
        {
            anchor.Release();
        }
    }

    //
    //  Helpers
    //

    private Stack<GameObject> _getPool(string prefab)
    {
        Stack<GameObject> pool;
        // Creates an empty stack the first time a path is used, so Get and Prepare can push and
        // pop without checking.
        if (!_pools.TryGetValue(prefab, out pool))
        {
            pool = new Stack<GameObject>();
            _pools.Add(prefab, pool);
        }

        return pool;
    }

    private Object _getResource(string prefab)
    {
        Object resource;
        if (!_resources.TryGetValue(prefab, out resource))
        {
            resource = Resources.Load(prefab);

            // A failed load is not cached, so every later call with this path retries the load and
            // logs again.
            if (resource == null)
            {
                Debug.LogError("No resource found: " + prefab);
                return null;
            }

            // Deactivating the cached prefab asset makes later Instantiate copies start inactive.
            var gameObject = (GameObject)resource;
            gameObject.SetActive(false);

            _resources.Add(prefab, resource);
        }

        return resource;
    }
}
