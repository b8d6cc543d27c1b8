/*
 * Moves a pooled bullet along its own right axis at the speed given to Setup and, on touching a
 * collider with Health, deals pierce damage with a rightward push and may return itself to the
 * pool.
 */
using UnityEngine;

[RequireComponent(typeof(PoolAnchor))]
public class BeeWeaponBullet : MonoBehaviour
{
    private PoolAnchor _poolAnchor;
    private Transform _transform;
    private float _damage;
    private Vector3 _velocity;
    private float _kickBack;
    private float _penetrationRate;

    public bool IsAbility;

    /// <summary>
    /// Must run after every Get from the pool, since it also caches the transform Update uses.
    /// </summary>
    public void Setup(float velocity, float damage, float damageFactor, float kickBack = 0f, float penetrationRatio = 0f)
    {
        _poolAnchor = GetComponent<PoolAnchor>();
        _transform = GetComponent<Transform>();
        _damage = damage * damageFactor;
        _velocity = Vector3.right * velocity;
        _kickBack = kickBack;
        _penetrationRate = penetrationRatio;
    }

    private void Update()
    {
        _transform.Translate(_velocity * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        var health = col.GetComponent<Health>();

        if (health != null)
        {
            if (health.Hurt(_damage, _transform.position, Vector2.right * _kickBack, DamageType.PIERCE))
            {
                GameController.Instance.Stats.BeeKills++;

                if (IsAbility)
                    GameController.Instance.Stats.BeeAbilityKills++;
            }

            // A penetration ratio of 0.3 lets the bullet pass through about 30% of hits.
            if (Random.value > _penetrationRate)
                _poolAnchor.Release();
        }
    }
}
