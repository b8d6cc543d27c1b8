/*
 * Flies left at difficulty-scaled speed plus a wander offset, and dodges once damage since the
 * last dodge passes the evasion threshold. Protection comes on every ProtectionInterval seconds
 * for ProtectionDuration, and each hit pushes the next protection back.
 */
using UnityEngine;

public class FlyBasic : FlyBase
{
    private AIWanderer _wanderer;
    private float _protectionCooldown;

    public bool DoRetargeting = false;
    public float ProtectionInterval;
    public float ProtectionDuration;

    protected override void OnAwake()
    {
        _wanderer = GetComponent<AIWanderer>();
    }

    protected override void OnSetup()
    {
        _wanderer.WanderFactor = Vector2.one * Data.WanderingModifier;

        // The random start phase means flies spawned together don't all shield at the same moment.
        _protectionCooldown = Random.value * (ProtectionInterval - ProtectionDuration);
    }

    protected override void OnAliveUpdate()
    {
        //Movement
        _velocity = Vector3.right * Velocity * DifficultyModifier + _wanderer.WanderPosition;

        //Evasive mechanism
        if (_damageCounter > Health.Maximum * Data.EvasionTreshold)
        {
            _damageCounter = 0;
            Evade();
        }

        //Protection mechanism
        if (_protectionCooldown <= 0)
        {
            // Adding rather than assigning keeps the overshoot, so the interval doesn't drift.
            _protectionCooldown += ProtectionInterval;
            EffectProtectionDuration += ProtectionDuration;
        }
        else
        {
            _protectionCooldown -= Time.deltaTime;
        }

        base.OnAliveUpdate();
    }

    protected override float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
    {
        // For example, a cooldown of 1 with a duration of 2 adds min(2, 1.4) = 1.4, giving 2.4.
        _protectionCooldown += Mathf.Min(ProtectionDuration, _protectionCooldown + 0.4f);

        return base.OnHurt(damage, hitLocation, kickback, hitType);
    }
}
