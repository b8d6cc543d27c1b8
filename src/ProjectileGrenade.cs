using UnityEngine;
using System;

[RequireComponent(typeof(PoolAnchor))]
[RequireComponent(typeof(AIExploder))]
public class ProjectileGrenade : EntityBase
{
    PoolAnchor _poolAnchor;
    AIExploder _exploder;

    float _damage;
    float _spinSpeed;
    float _lifeTime;
    
    Action<Transform, AIExploder, float> _customOnDeath;

    public Vector2 SpinSpeed;
    public float InvulnerabilityTime;
    public LayerMask CollisionMask;
    public float VelocityModifier = 1;
    public float CollisionRadius = 0.5f;

    protected override void Awake()
    {
        base.Awake();

        _poolAnchor = GetComponent<PoolAnchor>();
        _exploder = GetComponent<AIExploder>();
    }

    /// <summary>
    /// As with ProjectileMissile, only a hostile (the flies') grenade joins the spawner's list, so
    /// the bees' own grenades are no flies and no kills.
    /// </summary>
    public void Setup(Vector2 velocity, float damage, Action<Transform, AIExploder, float> customOnDeath = null, bool isHostile = true)
    {
        Reset();

        // One hit point; OnHurt below decides whether early damage counts.
        Health.Setup(1, 0, OnDeath, OnHurt);
        _velocity = velocity;
        _damage = damage;
        _spinSpeed = UnityEngine.Random.Range(SpinSpeed.x, SpinSpeed.y);
        _lifeTime = 0;
        _customOnDeath = customOnDeath;

        if (isHostile) GameController.Instance.FlySpawner.AddEntityToList(this);
    }

    protected override void Update()
    {
        base.Update();

        if (Transform.position.y <= GameController.Instance.GroundLevel)
        {
            Health.Kill();
        }

        Vector3 gravity = Physics2D.gravity * VelocityModifier * Time.deltaTime;
        // Horizontal gravity is scaled by the aspect factor so arcs match across screen shapes.
        gravity.x *= BriraVel.Profile.AspectRatioFactor;
        _velocity += gravity;
        // VelocityModifier applies to both gravity and movement, so it scales the arc in time
        // rather than its shape. The move is in world space, so the spin does not turn the path.
        Transform.Translate(_velocity * VelocityModifier * Time.deltaTime, Space.World);
        Transform.Rotate(Vector3.forward, _spinSpeed * Time.deltaTime);

        _lifeTime += Time.deltaTime;

        if (Physics2D.OverlapCircle(Transform.position, CollisionRadius, CollisionMask) != null)
        {
            Health.Kill();
        }
    }

    float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
    {
        if (_lifeTime < InvulnerabilityTime)
        {
            // Damage is ignored during the first InvulnerabilityTime seconds, so the grenade
            // cannot be shot down right after launch.
            return 0;
        }

        return damage;
    }

    /// <summary>
    /// A custom death callback replaces the default explosion entirely; it receives the exploder
    /// and damage to make its own.
    /// </summary>
    void OnDeath()
    {
        if (_customOnDeath == null)
        {
            _exploder.CreateExplosion(Transform, _damage, 2);
        }
        else
        {
            _customOnDeath(Transform, _exploder, _damage);
        }

        // Released after the explosion so the transform passed to it is still placed.
        _poolAnchor.Release();
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, CollisionRadius);
    }
}
