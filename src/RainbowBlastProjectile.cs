using UnityEngine;
using BriraVel;

public class RainbowBlastProjectile : EntityBase
{
    public float Velocity = 7;

    private float _damage;
    private float _lifetime;

    private Color _initialColor;

    protected override void Awake()
    {
        base.Awake();

        _sprite = GetComponent<tk2dSprite>();
        _initialColor = _sprite.color;
    }

    public void Setup(float damage, float damageFactor, float lifetime = -1, Vector3? direction = null)
    {
        Reset();

        _sprite.color = _initialColor;

        _damage = damage * damageFactor;
        _lifetime = lifetime;

        // Defaults to moving right at Velocity; a given direction is used as is, in world space,
        // so it should be unit length for the stated speed.
        _velocity = direction == null ? (Vector3.right * Velocity) : ((Vector3)direction * Velocity);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        Transform.Translate(_velocity * BriraVel.Profile.AspectRatioFactor * Time.deltaTime, Space.World);

        // A lifetime of zero or less means no fade and no expiry; the projectile keeps flying.
        if (_lifetime <= 0)
        {
            return;
        }

        // Fades out during the last 0.2 seconds of its lifetime.
        if (_sprite != null) _sprite.color = Utility.CopyColor(_sprite.color, a: Mathf.Clamp01((_lifetime - Timer) * 5));

        if (Timer > _lifetime)
        {
            PoolingSystem.Release(gameObject);
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        Health health = col.GetComponent<Health>();

        if (health != null)
        {
            // A kill is counted only when Hurt reports true; the projectile is not released on hit
            // and can pass through several targets.
            if (health.Hurt(_damage, null, null, DamageType.NONE))
            {
                GameController.Instance.Stats.BeeKills++;
            }
        }
    }
}
