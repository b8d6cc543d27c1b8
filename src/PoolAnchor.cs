/*
 * Ties a pooled object to the stack it came from so that it can push itself back when released.
 * PoolingSystem.Get calls __setup on each hand-out, which activates the object, resets the
 * released and visibility flags and can arm a timed release. Release then runs the one-shot
 * callback, unparents and deactivates the object, and pushes it back. A release can come from the
 * timer, from LateUpdate once a renderer that was seen goes off screen, or from a direct call.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolAnchor : MonoBehaviour
{
    public delegate void ReleaseDelegate();

    private Transform _transform;
    private Renderer _renderer;

    private Stack<GameObject> _anchoredPool;
    private bool _released = true;
    private bool _hasBeenVisible;

    public float ReleaseTimer = 0;
    public bool ReleaseOnHidden = false;
    public ReleaseDelegate OnRelease = null;

    public bool HasAnchoredPool { get { return _anchoredPool != null; } }

    //
    //  MonoBehaviour
    //

    void Awake()
    {
        _transform = GetComponent<Transform>();
        _renderer = GetComponent<Renderer>();
    }

    void OnDisable()
    {
        // Cancels a pending timed Release, so a timer started for one use cannot fire after the
        // object is disabled.
        CancelInvoke();
    }

    //
    //  Methods
    //

    public void __setup(Stack<GameObject> pool)
    {
        gameObject.SetActive(true);
        _anchoredPool = pool;
        _released = false;
        _hasBeenVisible = false;

        if (ReleaseTimer > 0)
        {
            ReleaseAfter(ReleaseTimer);
        }
    }

    void LateUpdate()
    {
        if (_renderer != null)
        {
            if (_renderer.isVisible)
            {
                // Hidden release waits until the renderer has been seen at least once, so an
                // object spawned off screen is not sent straight back.
                _hasBeenVisible = true;
            }
            else if (ReleaseOnHidden && _hasBeenVisible)
            {
                Release();
            }
        }
    }

    public void Release()
    {
        // We don't have a pool.
        if (_anchoredPool == null)
        {
            // An object with no bound stack is destroyed immediately instead of being pooled.
            Debug.LogWarning(gameObject.name + " destroyed instead of returning to pool!");
            DestroyImmediate(gameObject);
            return;
        }

        // Already recycled.
        if (_released)
        {
            // Stops a second push of the same object, for example when both the timer and the
            // hidden check call Release.
            return;
        }

        // Stop coroutines.
        StopAllCoroutines();

        // Call delegate.
        if (OnRelease != null)
        {
            OnRelease();
            // Cleared so a handler set for one use does not run again on the next.
            OnRelease = null;
        }

        _transform.parent = null;
        gameObject.SetActive(false);
        _anchoredPool.Push(gameObject);
        _released = true;
    }

    public void ReleaseAfter(float seconds)
    {
        Invoke("Release", seconds);
    }
}
