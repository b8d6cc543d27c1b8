/*
 * A projectile that moves in a straight line at Velocity along the given direction. It hurts the
 * first bee it enters with its Damage and DamageType, then releases itself to the pool.
 */
using UnityEngine;

public class ProjectileFlyDiver : EntityBase
{
    public int Damage;
    public float Velocity = 4;
    public DamageType DamageType = DamageType.PIERCE;

    public void Setup(Vector3 toTarget, bool normalized = false)
    {
        Reset();
        if (!normalized)
            toTarget.Normalize();

        _velocity = toTarget * Velocity;
    }

    protected override void Update()
    {
        base.Update();
        Transform.position += _velocity * Time.deltaTime;
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        BeeBase bee = collider.GetComponent<BeeBase>();
        if (bee != null)
        {
            bee.Health.Hurt(Damage, null, null, DamageType);

            PoolingSystem.Release(gameObject);
        }
    }
}
