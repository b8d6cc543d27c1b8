/*
 * A projectile that flies straight, damages the first bee it touches and then returns itself to
 * the pool. Setup sets its velocity to the direction, normalised unless the caller says it already
 * is, times Velocity.
 */
using UnityEngine;

public class ProjectileBasic : EntityBase
{
    public int Damage;
    public float Velocity = 4;
    public DamageType DamageType = DamageType.PIERCE;

    public void Setup(Vector3 toTarget, bool normalized = false)
    {
        Reset();
        if (!normalized)
        {
            toTarget.Normalize();
        }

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
