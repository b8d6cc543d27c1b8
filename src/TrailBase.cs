/*
 * A pooled particle trail that copies its target's position every LateUpdate. When the target is
 * gone or inactive, or when StopAtGround is set and the trail reaches ground level, it stops its
 * emitters and asks its PoolAnchor to release it after ReleaseDelay. _emittersOn makes start and
 * stop repeat-safe and limits release scheduling to one per emission run.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(PoolAnchor))]
public class TrailBase : MonoBehaviour
{
    private Transform _transform;
    private PoolAnchor _poolAnchor;
    private List<ParticleSystem> _emitters = new List<ParticleSystem>();
    private bool _emittersOn = false;
    
    private Transform _followTransform;

    public float ReleaseDelay = 5f;
    public bool StopAtGround;

    public void Awake()
    {
        _transform = GetComponent<Transform>();
        _poolAnchor = GetComponent<PoolAnchor>();

        _emitters.AddArray(GetComponentsInChildren<ParticleSystem>());

        StopEmitters();
    }
    
    public void Setup(Transform followTransform)
    {
        // On reuse with a new target, emitters are stopped first; StartEmitters returns early
        // while they are on, so this lets it play them again.
        if (_followTransform != null)
        {
            StopEmitters();
        }

        _followTransform = followTransform;
        StartEmitters();
    }

    public void LateUpdate()
    {
        bool forceStop = false;

        if (_followTransform != null && _followTransform.gameObject.activeInHierarchy)
        {
            _transform.position = _followTransform.position;
        }
        else
        {
            forceStop = true;
        }

        if (StopAtGround)
        {
            // Ground counts as anything up to 0.01 above GroundLevel.
            if (_transform.position.y <= GameController.Instance.GroundLevel + 0.01f)
            {
                forceStop = true;
            }
        }

        if (forceStop)
        {
            // Release is scheduled only on the on-to-off transition; on later frames _emittersOn
            // is already false, so it is not scheduled again.
            if (_emittersOn)
            {
                _poolAnchor.ReleaseAfter(ReleaseDelay);
            }

            StopEmitters();
        }
    }    

    protected void StartEmitters()
    {
        if (_emittersOn)
            return;

        foreach (var emitter in _emitters)
        {
            // Entries are null-checked because child particle systems can be destroyed after Awake
            // collected them.
            if (emitter != null)
                emitter.Play();
        }

        _emittersOn = true;
    }

    protected void StopEmitters()
    {
        if (_emittersOn == false)
            return;
        
        foreach (var emitter in _emitters)
        {
            if (emitter != null)
                emitter.Stop();
        }

        _emittersOn = false;
    }
}
