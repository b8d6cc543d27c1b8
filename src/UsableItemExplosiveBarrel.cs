/*
 * Explosive barrel that stops its noise movement and takes FadeColor while dragged. Activation
 * restores the color, lights the fuse, starts a countdown of the data's Duration, and passes
 * Explode to Health.Setup. Each active frame shrinks the fuse to the fraction of time left. At
 * zero, the barrel explodes with the data's Damage and Range, spawns the explosion effect, and
 * returns to the pool.
 */
using BriraVel;
using UnityEngine;

[RequireComponent(typeof(Health))]
[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(AIExploder))]
public class UsableItemExplosiveBarrel : UsableItemBase
{
    private NoiseMovement _noise;
    private tk2dSprite    _sprite;
    private Health        _health;
    private AIExploder    _exploder;
    private HealthBar     _healthBar;

    private float _timer;
    private float _range;
    private float _delay;

    public Color FadeColor;
    public Transform FuseFire;
    public tk2dClippedSprite Fuse;

    protected override void OnAwake()
    {
        _noise = GetComponent<NoiseMovement>();
        _sprite = GetComponent<tk2dSprite>();
        _health = GetComponent<Health>();
        _exploder = GetComponent<AIExploder>();
        _healthBar = GetComponentInChildren<HealthBar>();

        _healthBar.Setup(gameObject, null, string.Empty, 1.0f, 0.0f);
    }

    protected override void OnDataLoaded(ItemData data)
    {
        // Range is the explosion radius; Duration is the fuse time in seconds.
        _range = data.Range;
        _delay = data.Duration;
    }

    public override UsableItemType GetItemType()
    {
        return UsableItemType.EXPLOSIVE_BARREL;
    }

    protected override void OnDragUpdate()
    {
        _noise.enabled = false;
        _sprite.color = FadeColor;
    }

    protected override void OnActivate()
    {
        _noise.enabled = true;
        _sprite.color = Color.white;
        _timer = _delay;
        _health.Setup(100, 0, Explode);
        FuseFire.SetActive(true);
    }

    private void Explode()
    {
        _exploder.CreateExplosion(Transform, Data.Damage, 1, _range);
        PoolingSystem.Instance.Get("FX/ExplosiveBarrelExplosion", Transform.position, Utility.RandomRotation());
        PoolAnchor.Release();
    }

    private void OnDisable()
    {
        // Hides the fuse fire whenever the barrel is disabled, so a reused barrel starts unlit.
        FuseFire.SetActive(false);
    }

    protected override void OnActiveUpdate()
    {
        // Skipped when Duration is 0, which avoids dividing by zero; the timer is then already 0
        // and the barrel explodes on its first active frame.
        if (_delay > 0.0f)
            Fuse.SetWidth(_timer / _delay);

        // With a Duration of 3, the fuse shows half its width after 1.5 s.
        _timer = Mathf.Max(0.0f, _timer - Time.deltaTime);
        if (Utility.Approximately(_timer, 0.0f))
            Explode();
    }
}
