using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// AI module for enemies to target a random bee.
/// </summary>
public class AIBeeTargeter : MonoBehaviour {

    private Transform _transform;

    private bool _ignoreTargets;

    /// <summary>
    /// Currently chosen target bee.
    /// </summary>
    public BeeBase Target { get; private set; }

    /// <summary>
    /// If target choosing is enabled.
    /// Default is false.
    /// </summary>
    public bool UseTarget;
    
    /// <summary>
    /// The default to target.
    /// </summary>
    public Vector3 DefaultToTarget = Vector3.right;

    /// <summary>
    /// Direction towards possible target, or toward default aim if UseTarget is disabled.
    /// </summary>
    public Vector3 ToTarget
    {
        get
        {
            // Also covers a target that Update has cleared, so callers always get a usable
            // direction.
            if (!UseTarget || Target == null)
            {
                return DefaultToTarget;
            }

            // The result is a unit vector; if the two positions coincide, Normalize gives a zero
            // vector.
            Vector3 direction = Target.Transform.position - _transform.position;
            direction.Normalize();
            return direction;
        }
    }

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    /// <summary>
    /// The ignore flag persists until the next Setup, and any previous target is dropped.
    /// </summary>
    public void Setup(bool ignoreTargets = false)
    {
        _ignoreTargets = ignoreTargets;
        Target = null;
    }

    private void Update()
    {
        // If target exists, remove it if it is too unuseful to hold.
        if (Target != null && (!Target.gameObject.activeSelf || !Target.Health.IsAlive))
        {
            Target = null;
        }
    }

    /// <summary>
    /// Randomlies take an target out of Player's active bees, immediately
    /// if player has any bees.
    /// If enemy has already decided to be void targeter, null is returned
    /// and targeting is removed.
    /// If player has not bees available, no target is set.
    /// </summary>
    public BeeBase TakeRandomTarget()
    {
        // If no targeting is wanted, remove targeting and return immediately.
        if (_ignoreTargets)
        {
            Target = null;
            return null;
        }

        List<BeeBase> bees = GameController.Instance.Player.Bees;

        // No target to return if player has not bees.
        if (bees == null || bees.Count == 0)
        {
            Target = null;
            return null;
        }

        // There is one random pick with no retry; if that bee is dead, this call sets no target
        // even when living bees remain.
        BeeBase possibleTarget = bees[Random.Range(0, bees.Count)];
        if (possibleTarget.Health.IsAlive)
        {
            Target = possibleTarget;
            return Target;
        }

        Target = null;
        return null;
    }

    public void RemoveTarget()
    {
        Target = null;
    }

}
