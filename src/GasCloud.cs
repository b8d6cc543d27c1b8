/*
 * A pooled damage-over-time area. Activate stores the damage, tick frequency and lifetime, and
 * sets up the fader. Update then spins the sprite, hurts each EntityBase found in a circle on
 * every tick, and ages the cloud until Deactivate hands it back through its PoolAnchor. Nothing
 * happens until Activate is called, because Update skips all work while the enabled flag is false.
 */
using UnityEngine;

[RequireComponent(typeof(PoolAnchor))]
[RequireComponent(typeof(tk2dSprite))]
[RequireComponent(typeof(SpriteFader))]
public class GasCloud : MonoBehaviour {
    private Transform _transform;
    private PoolAnchor _anchor;
    private SpriteFader _fader;
    private tk2dSprite _sprite;

    private bool _enabled;

    private float _damagePerTick;
    private int _ticksPerSeconds;
    private float _cloudLengthInSeconds;

    public float RotateSpeed = 5.0f;
    public bool RandomRotateDirection = true;
    public float AffectRadius = 1.75f;

    private float _age;
    /// <summary>
    /// Seconds between damage ticks. A rate of zero gives 0, which turns damage off, since the
    /// timer, floored at zero, is never below zero.
    /// </summary>
    private float _tickRate { get { return _ticksPerSeconds == 0 ? 0 : 1f / _ticksPerSeconds; } }
    private float _damageTickTimer;

    private void Awake() {
        _transform = GetComponent<Transform>();
        _anchor = GetComponent<PoolAnchor>();
        _fader = GetComponent<SpriteFader>();
        _sprite = GetComponent<tk2dSprite>();
    }

    public void Activate(float damagePerTick, int ticksPerSeconds, float cloudLengthInSeconds) {
        _damagePerTick = damagePerTick;
        _ticksPerSeconds = ticksPerSeconds;
        _cloudLengthInSeconds = cloudLengthInSeconds;

        // The sprite stays fully visible for 0.8 s and fades over the rest; for example, a 3 s
        // cloud fades over 2.2 s.
        _fader.FadeTime = _cloudLengthInSeconds - 0.8f;
        _fader.FadeDelay = 0.8f;

        if (RandomRotateDirection && Random.value < 0.5f) {
            // The field itself is negated, so the direction on each pooled reuse depends on the
            // sign left by the previous activation.
            RotateSpeed *= -1;
        }

        _enabled = true;
    }

    public void Deactivate() {
        _enabled = false;
        _anchor.Release();
        // Resetting age lets a pooled instance start its lifetime afresh on the next Activate.
        _age = 0;
    }

    private void Update() {
        if (_enabled) {

            if (RotateSpeed != 0) {
                _transform.Rotate(_transform.forward, RotateSpeed * Time.deltaTime);
            }

            // A tick fires whenever the timer is under one interval. Each tick raises the timer by
            // one interval, and frame time drains it below.
            if (_damageTickTimer < _tickRate) {
                // The radius follows the sprite's x scale; for example, 1.75 at scale 2 covers 3.5
                // units.
                Collider2D[] hitColliders = Physics2D.OverlapCircleAll(_transform.position, AffectRadius * _sprite.scale.x, WeaponController.TargetMask);

                for (int i = 0; i < hitColliders.Length; i++) {
                    EntityBase entity = hitColliders[i].GetComponent<EntityBase>();

                    if (entity != null) {
                        Vector3 p = entity.Transform.position;
                        entity.Health.Hurt(_damagePerTick, new Vector2(p.x, p.y), null, DamageType.GAS);
                    }

                }
                _damageTickTimer += _tickRate;
            }

            // Flooring at zero keeps a long pause from driving the timer negative, which would
            // fire ticks on many frames in a row.
            _damageTickTimer = Mathf.Max(0, _damageTickTimer - Time.deltaTime);

            _age += Time.deltaTime;

            if (_age > _cloudLengthInSeconds) {
                Deactivate();
            }
        }
    }
}
