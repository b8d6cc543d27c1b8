/*
 * Tracks an object's hit points and applies damage, healing, death and overkill to them. Setup
 * must run first, since it sets the maximum, starting value, alive state and callbacks. Hurt is
 * the single damage path: the Value setter's decreases and Kill both go through it as GOD damage.
 * Update advances the timers and clears the short protection window that Hurt opens.
 */
using System;
using BriraVel;
using UnityEngine;
using UnityEngine.Serialization;

public class Health : MonoBehaviour
{
  public delegate float HurtDelegate(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType);

  public delegate void KillDelegate();

  public KillDelegate OnDeath;

  public KillDelegate OnOverkill;

  public HurtDelegate OnHurt;

  [HideInInspector] public float DamageModifier = 1.0f;

  public int DamageCap = -1;

  private float _protection;

  private float _protectionTimer;

  private Renderer _renderer;

  private float _value;

  public bool IsInvulnerable { get; set; }

  public int Value
  {
    get { return Mathf.Max(0, Mathf.CeilToInt(_value)); }
    // Raising sets the value directly, while lowering routes the difference through Hurt so
    // callbacks and death handling run.
    set
    {
      if (value > _value)
      {
        _value += value - _value;
      }
      else if (value < _value)
      {
        Hurt(_value - value, null, null, DamageType.GOD);
      }
    }
  }

  public int Maximum { get; private set; }

  public float OverkillTreshold { get; private set; }

  public float Factor
  {
    get { return Value / (float) Maximum; }
  }

  public bool IsAlive { get; private set; }

  public bool Overkilled { get; private set; }

  public float TimeSinceHurt { get; private set; }

  public float TimeSinceHit { get; private set; }

  public float TimeSinceDeath { get; private set; }

  private void Awake()
  {
    _renderer = GetComponent<Renderer>();
  }

  public void Setup(int maximum, float overkillTreshold = 0,
    KillDelegate onDeath = null, HurtDelegate onHurt = null, KillDelegate onOverkill = null, int value = -1)
  {
    Maximum = maximum;
    // A negative value means start at full health, so the default of -1 starts at the maximum.
    _value = value < 0 ? maximum : Mathf.Min(maximum, value);
    OverkillTreshold = overkillTreshold;
    IsAlive = true;
    Overkilled = false;
    TimeSinceHurt = float.MaxValue;
    TimeSinceHit = float.MaxValue;
    TimeSinceDeath = 0;
    OnDeath = onDeath;
    OnHurt = onHurt;
    OnOverkill = onOverkill;
  }

  public void Update()
  {
    TimeSinceHurt += Time.deltaTime;
    TimeSinceHit += Time.deltaTime;

    if (!IsAlive)
    {
      TimeSinceDeath += Time.deltaTime;
    }

    // The window expires here, so later hits once more take full damage.
    _protectionTimer -= Time.deltaTime;
    if (_protectionTimer <= 0.0f)
    {
      _protection = 0.0f;
    }
  }

  public bool Hurt(float damage, Vector2? hitLocation = null, Vector2? kickback = null,
    DamageType hitType = DamageType.PIERCE, float? damageVariance = null)
  {
    var died = false;

    if (IsInvulnerable)
    {
      return died;
    }

    BattleSettings settings = DataManager.GetBattleSettings();
    float variance = damageVariance.HasValue ? damageVariance.Value : settings.DefaultDamageVariance;
    // For example, a variance of 0.1 scales damage by a random factor between 0.9 and 1.1.
    damage *= UnityEngine.Random.Range(1.0f - variance, 1.0f + variance);

    // Any hit counts for TimeSinceHit, including one absorbed later on; TimeSinceHurt resets only
    // when damage lands.
    TimeSinceHit = 0.0f;

    // Apply protection and modifiers.
    if (hitType != DamageType.GOD)
    {
      damage *= DamageModifier;

      // The 0.025s window starts at the first hit and is not extended by later ones.
      if (_protection == 0.0f)
      {
        _protectionTimer = 0.025f;
      }

      // Within the window only damage above the largest hit so far gets through: hits of 10 then
      // 12 deal 10 then 2, leaving protection at 12.
      if (damage > _protection)
      {
        damage -= _protection;
        _protection = damage + _protection;
      }
      else
      {
        damage = 0.0f;
      }
    }

    // Is damage capped
    if (hitType != DamageType.GOD && DamageCap >= 0)
    {
      damage = Mathf.Min(DamageCap, damage);
    }

    // Check external callback
    if (OnHurt != null)
    {
      float modifiedDamage = OnHurt.Invoke(damage, hitLocation, kickback, hitType);
      // For GOD damage the callback may only raise the amount, never lower it.
      if (hitType != DamageType.GOD || modifiedDamage >= damage)
      {
        damage = modifiedDamage;
      }
    }

    // Non-GOD damage is ignored while a present renderer is off screen.
    if (damage <= 0.0f || hitType != DamageType.GOD && _renderer != null && !_renderer.isVisible)
    {
      return died;
    }

    // Damage the entity
    _value -= damage;
    TimeSinceHurt = 0.0f;
    if (_value <= 0.0f)
    {
      if (IsAlive)
      {
        IsAlive = false;

        if (OnDeath != null)
        {
          OnDeath();
          // The return value is true only when this hit caused death and an OnDeath handler ran.
          died = true;
        }
      }

      // With a maximum of 100 and a threshold of 0.5, overkill triggers once the value drops below
      // -50.
      if (OverkillTreshold > 0 && !Overkilled && _value < -Maximum * OverkillTreshold)
      {
        Overkilled = true;
        if (OnOverkill != null)
        {
          OnOverkill();
        }
      }
    }

    return died;
  }

  public void Heal(int amount, bool resurrect = false)
  {
    if (amount <= 0f)
    {
      return;
    }

    // Check if we have the ability to heal dead/overkilled targets.
    if (!IsAlive)
    {
      if (resurrect)
      {
        IsAlive = true;
        Overkilled = false;
        TimeSinceDeath = 0.0f;
        // Resurrection starts from zero, so the heal below sets the new value to the heal amount,
        // capped at the maximum.
        _value = 0.0f;
      }
      else
      {
        return;
      }
    }

    Value = Mathf.Min(Maximum, Value + amount);
  }

  public void HealFraction(float fraction, bool resurrect = false)
  {
    Heal(Mathf.CeilToInt(Maximum * fraction), resurrect);
  }

  public void Kill(bool overkill = false)
  {
    if (IsAlive || overkill)
    {
      float hit = Value;

      // If we're overkilling, we apply hit that's always enough for overkill.
      if (overkill)
      {
        // With 30 health, a maximum of 100 and a threshold of 0.5, the hit is 130 and leaves -100,
        // below the -50 limit.
        hit += Maximum * OverkillTreshold * 2.0f;
      }

      Hurt(hit, null, null, DamageType.GOD, 0f);
    }
  }
}
