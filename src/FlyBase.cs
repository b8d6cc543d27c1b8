/*
 * Runs a pooled flying enemy from spawn to removal. Awake loads per-type data and a health bar,
 * and Setup resets every per-spawn field and wires the Health callbacks. Each frame Update either
 * moves the living fly or makes the corpse fall, and LateUpdate then clamps the position. While
 * alive, motion is _velocity plus a BurstVelocity that decays toward zero; entry bursts, kickback
 * and Evade all write into BurstVelocity. Subclasses hook in through OnAwake, OnSetup,
 * OnAliveUpdate and the virtual hit and death handlers, setting _velocity before calling
 * base.OnAliveUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;
using BriraVel;

[RequireComponent(typeof(Collider2D))]
public abstract class FlyBase : EntityBase
{
    /// <summary>
    /// Speed in units per second taken off the burst magnitude each frame. An entry burst of 10
    /// reaches zero after 0.5 seconds. OnHurt also uses it to size the particle count.
    /// </summary>
    public const float BurstVelocityDecay = 20;
    public const float EntryBurstVelocity = 10;
    public const float FallSlowdownModifier = 4;
    public const float FallDamageModifier = 0.1f;
    /// <summary>
    /// Upper cap on CorpseHitDamage, whatever the fly's maximum health.
    /// </summary>
    public const float FallDamageHardLimit = 100;

    private Collider2D _collider = null;
    private HealthBar _healthBar = null;

    private bool _atEndZone = false;
    private PlaySoundResult _flySoundResult = null;
    private bool _entrySoundPlayed = false;

    /// <summary>
    /// Set to 0.2 in Setup and counted down only while the corpse is airborne; corpse hit checks
    /// start once it reaches zero.
    /// </summary>
    private float _corpseHitCooldown = 0;
    /// <summary>
    /// Set in OnDeath to a quarter of Velocity, normally negative. On the ground it climbs to 0 at
    /// one unit per second, and its negation scales the slide and the spin. For example, a Velocity
    /// of -4 gives -1, which stops the corpse after one second on the ground.
    /// </summary>
    private float _corpseSlowdownFactor = 0;
    private float _corpseRotationModifier = 1;

    private float _baseVelocity = 0;
    /// <summary>
    /// Passed to BattleUtility.HurtCircle on every corpse check. Setup clears it and seeds it with
    /// this fly's own GameObject.
    /// </summary>
    private readonly List<GameObject> _corpseHits = new List<GameObject>(32);

    private float _effectProtectionDuration = 0;

    private float _hitRotation = 0;
    protected float _damageCounter = 0;

    //Don't set directly!, FlyClipper handles these after polling the object
    public string FlyType;
    public bool UsePositionLimiting = true;
	public string FlightSprite = string.Empty;
	public string DamageSprite = string.Empty;
	public string DeadSprite = string.Empty;
    [Space(10)]
    public GameObject[] Wings;
    public tk2dSprite GlowSprite;

    [Header("Death Physics")]
    public LayerMask CorpseHitMask;
    public float CorpseHitSphereRadius;
    [Space(10)]
    public bool SplatOnDeath = false;
    public bool SplatOnBeeHit = true;
    public bool SplatOnOverkill = false;
    [Space(10)]
    public float SplatRadius;
    public string HurtEffect = "FX/BloodSplatterExtraTiny";
    public string SplatEffect = "FX/BloodSplatterSmall";
    public int SplatCount = 1;
    public Vector2 SplatPieceCountRange;
    public string[] SplatPiecesUnique;
    public string[] SplatPiecesCommon;
    public float SplatUniquePieceRate = 0.7f;
	public Vector2 SplatCommonScaleRange = new Vector2(0.8f, 1);
	public Vector2 SplatCommonFadeTimeRange = new Vector2(0.25f, 0.5f);
	public float SplatVelocityModifier = 8;

    [Header("Audio")]
    public float HitRotationModifier;
    [SoundGroupAttribute] public string FlySound;
    [SoundGroupAttribute] public string HitSound;
    [SoundGroupAttribute] public string DeathSound;
    [SoundGroupAttribute] public string EntrySound;
    [Space(10)]
    public Vector3 HealthBarOffset;

    [Space(20)]
    public string EndZoneTag = "Player";
    public Vector2 BurstVelocity;
    public float BurstVelocityModifier = 1;

    [Space(20)]
    public float StartXOffset = 0;
    public float StartYOffset = 0;
    public float SpawnAreaMargin = 0;

    /// <summary>
    /// Scales every piece-count roll in SpawnPieces.
    /// </summary>
    private static float _pieceCountMod = 0.7f;

    public FlyData Data
    {
        get;
        private set;
    }

    public float DifficultyModifier
    {
        get;
        private set;
    }

    public float Velocity
    {
        // Negated so that Vector3.right * Velocity points left. It drops to a quarter during the
        // player's slowdown: a base of 4 gives -4 normally and -1 when slowed.
        get { return -_baseVelocity * VelocityModifier; }
    }

    public Vector3 InternalVelocity
    {
        get { return _velocity; }
    }

    public float VelocityModifier
    {
        get { return GameController.Instance.Player.HasSlowdown ? 0.25f : 1; }
    }

    public float CorpseHitDamage
    {
        // Maximum health times a speed fraction (speed * 0.1, capped at 1), then capped at 100.
        // With max 50 and speed 6 this gives 30; speed 15 gives 50; max 300 at speed 15 gives 100.
        get { return Mathf.Min(FallDamageHardLimit, Health.Maximum * Mathf.Min(1, _velocity.magnitude * FallDamageModifier)); }
    }

    public float EffectProtectionDuration
    {
        get { return _effectProtectionDuration; }
        // Clamped at zero, so the per-frame decrement in Update never leaves it negative.
        set { _effectProtectionDuration = Mathf.Max(0, value); }
    }

    public bool HasProtection
    {
        get { return Health.IsAlive && EffectProtectionDuration > 0; }
    }

    public bool IsHurt
    {
        // Selects the damage sprite for about a third of a second after a hit.
        get { return Health.TimeSinceHurt < 0.333f; }
    }

    public bool IsGrounded
    {
        get { return Transform.position.y <= GameController.Instance.GroundLevel; }
    }

    protected override void Awake()
    {
        //Boot just isn't ready early enough. Profile must be first off all.
        if (!Profile.Loaded)
        {
            return;
        }

        base.Awake();

        _collider = GetComponent<Collider2D>();

        FlyData data;

        if (!DataManager.GetFlyData().TryGetValue(FlyType, out data))
        {
            Debug.LogError("FlyData not found for FlyType: [" + FlyType + "]");
            // An unknown FlyType removes the object instead of leaving it without data.
            Destroy(gameObject);
            return;
        }

        Data = data;
        // Rolled once per Awake rather than per Setup, so a pooled fly keeps the same base speed
        // across reuses.
        _baseVelocity = Data.Velocity + Random.Range(-Data.VelocityVariance, Data.VelocityVariance);

        _healthBar = PoolingSystem.Instance.Get<HealthBar>("Battle/HealthBar");
        _healthBar.Setup(gameObject, HealthBarOffset, "gui_health_bar_enemy", 1, 0);

        OnAwake();
    }

    public void Setup(float difficultyModifier, bool doBurst = false)
    {
        Reset();

        // Connects death, hurt and overkill to the virtual handlers below, so subclass overrides
        // receive them.
        Health.Setup(Data.Health, Data.OverkillTreshold, OnDeath, OnHurt, OnOverkill);

        DifficultyModifier = difficultyModifier;
        _collider.enabled = true;

        _atEndZone = false;
        _flySoundResult = null;
        _entrySoundPlayed = false;
        _corpseHitCooldown = 0.2f;
        _corpseHits.Clear();
        // The fly's own object goes into the corpse hit list before any hit check runs.
        _corpseHits.Add(gameObject);

        // Initial value only; the subclasses shown rebuild _velocity every alive frame.
        _velocity = Vector3.right * Velocity;

        _hitRotation = 0;
        _damageCounter = 0;
        _effectProtectionDuration = 0;

        if (doBurst)
        {
            // Pushes the fly left at 10 on entry. Update's decay removes this within 0.5 seconds.
            BurstVelocity = Vector3.left * EntryBurstVelocity;
        }
        else
        {
            BurstVelocity = Vector3.zero;
        }

        // Added to whatever position the object already has when Setup runs.
        Transform.position += new Vector3(StartXOffset, StartYOffset, 0);

        OnSetup();
    }

    protected override void Update()
    {
        //This should be done as late as possible to ensure the bee is rendered and on the right layer
        //Is maybe the best candidate to be done in Reset()
        if (_renderer.isVisible && _flySoundResult == null && !string.IsNullOrEmpty(FlySound))
        {
            // The looping fly sound starts on the first frame the renderer is visible. A non-null
            // result stops it from restarting, and _entrySoundPlayed limits the entry sound to
            // once per Setup.
            _flySoundResult = MasterAudio.PlaySound(FlySound);

            if (!_entrySoundPlayed && !string.IsNullOrEmpty(EntrySound))
            {
                _entrySoundPlayed = true;
                MasterAudio.PlaySound(EntrySound);
            }
        }

        if (Health.IsAlive)
        {
			for (int i = 0; i < Wings.Length; i ++)
			{
				Wings[i].gameObject.SetActive(true);
			}

            // The trigger only sets the flag. The fly counts as reaching the player once it is
            // also off screen.
            if (_atEndZone && !_renderer.isVisible)
            {
                OnPlayerHit(GameController.Instance.Player);
                return;
            }
            
            //BurstVelocity decay
            float accelerationValue = BurstVelocityDecay * Time.deltaTime;
            float absoluteVelocity = BurstVelocity.magnitude;

            // Shrinks the burst along its own direction. For example, (0, 9) with a frame time of
            // 0.02 loses 0.4 and becomes (0, 8.6). A burst smaller than one step snaps to zero
            // instead of overshooting.
            if (absoluteVelocity <= accelerationValue)
			{
                BurstVelocity = Vector2.zero;
			}
            else if (absoluteVelocity > 0)
            {
                Vector2 normalizedVelocity = BurstVelocity / absoluteVelocity;
                BurstVelocity += normalizedVelocity * -accelerationValue;
            }

            if (HitRotationModifier != 0)
            {
                // Applies the negative angle set by OnHurt, then eases it back to 0 at 90 degrees
                // per second, so -30 settles in a third of a second.
                Transform.eulerAngles = new Vector3(0, 0, _hitRotation);
                _hitRotation = Mathf.Min(0, _hitRotation + 90 * Time.deltaTime);
            }

            OnAliveUpdate();
        }
        else
        {
			for (int i = 0; i < Wings.Length; i ++)
			{
				Wings[i].gameObject.SetActive(false);
			}

            OnDeadUpdate();
        }

        // Ticks down on every frame, alive or dead; the property setter stops it at zero.
        EffectProtectionDuration -= Time.deltaTime;

        if (GlowSprite != null)
        {
            GlowSprite.gameObject.SetActive(false);

            if (HasProtection)
            {
                GlowSprite.gameObject.SetActive(true);
            }
        }

        // Precedence is dead first, then hurt, then flight.
        if (!Health.IsAlive)
        {
			_sprite.SetSprite(DeadSprite);
        }
        else if (IsHurt)
        {
			_sprite.SetSprite(DamageSprite);
        }
        else
        {
			_sprite.SetSprite(FlightSprite);
        }

        base.Update();
    }
    
    void LateUpdate()
    {
        if (UsePositionLimiting && Health.IsAlive)
		{
			//Vertical
			FlySpawner spawner = GameController.Instance.FlySpawner;
			// The bounds are centred on the spawner, 2 * VerticalScale tall, and unlimited
			// horizontally, so only y is clamped.
			Vector3 limit = Utility.ClampVectorToBounds(Transform.position, new Bounds(spawner.Transform.position, new Vector3(float.MaxValue, spawner.VerticalScale * 2, 0)));

			//Update position
			Utility.UpdatePosition(Transform, limit);
		}

		//Horizontal
		float rightBound = GameController.Instance.FlySpawner.Transform.position.x + StartXOffset;
		if (Transform.position.x > rightBound)
        {
            BurstVelocity = Vector3.zero;
            
            Vector3 position = Transform.position;
            position.x = rightBound;

            Transform.position = position;
        }
    }

    protected virtual void OnAwake()
    { }

    protected virtual void OnSetup()
    { }

    protected virtual void OnAliveUpdate()
    {
        // A NaN burst is reset so it cannot spread into the position.
        if (float.IsNaN(BurstVelocity.x))
        {
            BurstVelocity = Vector3.zero;
        }

        //Movement
        Transform.Translate((_velocity + (Vector3)BurstVelocity) * Time.deltaTime);
    }

    protected virtual void OnDeadUpdate()
    {
        // An off-screen corpse goes back to the pool at once.
        if (!_renderer.isVisible)
        {
            PoolingSystem.Release(gameObject);
            return;
        }

        // A grounded corpse is pinned to ground level, drifts with the foreground, loses its
        // vertical speed and stops colliding.
        if (IsGrounded)
        {
            Vector3 position = Transform.position;
            position.x += GameController.Instance.ForegroundVelocity * Time.deltaTime;
            position.y = GameController.Instance.GroundLevel;

            Transform.position = position;

            _velocity.y = 0;

            _collider.enabled = false;
        }
        else
        {
            Vector3 gravity = Physics2D.gravity;
            _velocity += gravity * Time.deltaTime;
        }

        // Stays 1 while airborne; it fades only on the ground.
        float slowdownFactor = 1;
        if (IsGrounded)
        {
            if (_corpseSlowdownFactor < 0)
            {
                _corpseSlowdownFactor = Mathf.Min(_corpseSlowdownFactor + Time.deltaTime, 0);
            }

            slowdownFactor = -_corpseSlowdownFactor;
        }

        // Spins against the direction of horizontal travel, scaled by the ground slowdown and the
        // per-death random modifier.
        float rotation = -220 * Mathf.Sign(_velocity.x) * slowdownFactor * _corpseRotationModifier * Time.deltaTime;
        Transform.Rotate(0, 0, rotation);

        Transform.position += _velocity * slowdownFactor * Time.deltaTime;

        // Corpse hits are checked every frame once the cooldown has run out, but only while
        // airborne.
        if (CorpseHitSphereRadius > 0 && !IsGrounded)
        {
            if (_corpseHitCooldown <= 0)
            {
                if (BattleUtility.HurtCircle(Transform.position, CorpseHitSphereRadius, CorpseHitMask,
                    CorpseHitDamage, 1.5f, _corpseHits, kills =>
                    {
                        for (int i = 0; i < kills.Count; i++)
                        {
                            if (kills[i].layer == LayerMask.NameToLayer("Fly"))
                            {
                                GameController.Instance.Stats.FlyDropKills ++;
                            }
                        }
                    }))
                {
                    // When HurtCircle returns true, the corpse slows by radius/4, clamped to [0,
                    // 1]; a radius of 1 keeps a quarter of its speed.
                    _velocity *= Mathf.Clamp01(CorpseHitSphereRadius / 4);
                }
            }
            else
            {
                _corpseHitCooldown -= Time.deltaTime;
            }
        }
    }

    protected virtual void OnDeath()
    {
        AddScore();
        HandleDeathSounds();

        // Faster flies get a wider random spin range: a Velocity of -4 gives 0.5 to 1.5.
        _corpseRotationModifier = Random.Range(0.5f, 0.5f + Mathf.Max(0, -Velocity) * 0.25f);
        _corpseSlowdownFactor = Velocity * 0.25f;

        if (float.IsNaN(BurstVelocity.x))
        {
            BurstVelocity = Vector3.zero;
        }

        // A quarter of any remaining burst carries into the fall.
        _velocity += (Vector3)BurstVelocity * 0.25f;

        if (!string.IsNullOrEmpty(DeathSound))
        {
            MasterAudio.PlaySound(DeathSound);
        }

        // When SplatOnDeath is set, the fly is released and the splats are drawn above its layer.
        // Otherwise the corpse stays, and the splats go two layers under it.
        if (SplatOnDeath)
        {
            PoolingSystem.Release(gameObject);
            SpawnMultiSplat(SplatRadius, SplatCount, false);
        }
        else
        {
            SpawnMultiSplat(SplatRadius, SplatCount, true);
        }

        SpawnPieces(false);
    }

    protected virtual void OnOverkill()
    {
        // Only runs when SplatOnDeath is not set.
        if (SplatOnOverkill && !SplatOnDeath)
        {
            MasterAudio.PlaySound("Splats");

            BattleUtility.SpawnEffect(Transform.position, "Battle/AnnouncementSplats");

            SpawnMultiSplat(SplatRadius, SplatCount, false);

            SpawnPieces(true);
            PoolingSystem.Release(gameObject);
        }
    }

    /// <summary>
    /// Returns the damage after the damage bonus doubling and protection, and feeds _damageCounter,
    /// which the subclasses use for evasion.
    /// </summary>
    protected virtual float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
    {
        //Pollen doubling effect
        if (GameController.Instance.Player.HasDamageBonus)
        {
            damage *= 2;
        }

        //Handle damages
        bool doSplat = false;

        // BLUNT, PENETRATE and any type not listed, such as PIERCE from bee hits, splash.
        // PENETRATE also clears protection before the check below, so it gets through.
        switch (hitType)
        {
            case DamageType.BLUNT:
                doSplat = true;
                break;
            case DamageType.PENETRATE:
                doSplat = true;
                _effectProtectionDuration = 0;
                break;
            case DamageType.FIRE:
                break;
            case DamageType.GAS:
                break;
            case DamageType.EXPLOSION:
                break;
            case DamageType.NONE:
                break;
            default:
                doSplat = true;
                break;
        }

        //Handle protection
        if (HasProtection)
        {
            // A protected fly takes no damage and skips the splash, kickback, sound and particles.
            damage = 0;
        }
        else
        {
            //Splatter effect
            if (doSplat)
            {
                DoHitSplash(hitLocation, damage);
            }

            //Kickback
            if (kickback.HasValue)
            {
                BurstVelocity -= BurstVelocityModifier * kickback.Value;
            }

            //Sound effect
            if (!string.IsNullOrEmpty(HitSound) && damage < Health.Value)
            {
                // Played only when the damage is below the current Health.Value.
                MasterAudio.PlaySound(HitSound);
            }

            //Similiar to BurstVelocityDecay * Health.TimeSinceHurt, but takes min EntryBurstVelocity into account, if it were to be of any other value than 10.
            int count = (int)Mathf.Min(EntryBurstVelocity, Health.TimeSinceHurt * BurstVelocityDecay);
            Vector3 position = hitLocation.HasValue ? (Vector3)hitLocation.Value : Transform.position;

            ParticleSystemManager.Emit("FlyHurt", position, count);
        }

        //Hit rotation
        if (damage >= 1 && HitRotationModifier > 0)
        {
            // Picks between a third of the modifier and the full modifier, stored negative for
            // Update to unwind. It only happens when at least 1 damage got through.
            float rotationToAdd = Random.Range(HitRotationModifier * 0.333f, HitRotationModifier);

            _hitRotation = -rotationToAdd;
        }

        _damageCounter += damage;

        return damage;
    }

    protected virtual void OnBeeHit(BeeBase bee)
    {
        bee.Health.Hurt(Data.BeeDamage, null, null, DamageType.PIERCE);

        if (SplatOnBeeHit)
        {
            // The fly is killed and then pulled from the scene at once, so no corpse falls.
            Health.Kill();
            PoolingSystem.Release(gameObject);
        }
    }

    protected virtual void OnPlayerHit(PlayerCore player)
    {
        PoolingSystem.Release(gameObject);
    }

    protected override float TimeScaleModifier()
    {
        return VelocityModifier;
    }

    protected void HandleDeathSounds()
    {
        if (_flySoundResult != null && _flySoundResult.ActingVariation != null)
        {
            _flySoundResult.ActingVariation.Stop();
        }
    }

    protected void SpawnPieces(bool isOverkill)
    {
        int amount = 0;
        // A range of (10, 20) rolling 14 gives round(9.8) = 10. A non-overkill death then keeps
        // ceil(10 * 0.2) = 2.
        int roll = Mathf.RoundToInt(Random.Range(SplatPieceCountRange.x, SplatPieceCountRange.y) * _pieceCountMod);

        if (isOverkill)
        {
            // Each unique piece spawns at most once, with chance SplatUniquePieceRate, until the
            // roll is met. The common pieces then fill the rest of the roll.
            for (int i = 0; i < SplatPiecesUnique.Length && amount < roll; i++)
            {
                if (Random.value <= SplatUniquePieceRate)
                {
                    SpawnPiece(SplatPiecesUnique[i], fade: false);
                    amount++;
                }
            }

            GameController.Instance.Stats.FliesSplatted ++;
        }
        else
        {
            roll = Mathf.CeilToInt(roll * 0.2f);
        }

        if (SplatPiecesCommon.Length > 0)
        {
            // Started on Loom.Current rather than on this component.
            Loom.Current.StartCoroutine(PieceSpawnerRoutine(roll - amount, isOverkill));
        }
    }

    private IEnumerator PieceSpawnerRoutine(int count, bool overkill)
    {
        // Spawns spriteLimit + 1 pieces per frame. A count of 10 gives batches of 3, 3, 3 and 1; a
        // count of zero or less spawns nothing.
        int spriteLimit = count / 4;

        for (int i = 0, l = 0; i < count; l++)
        {
            if (l > spriteLimit)
            {
                l = 0;
                yield return null;
            }

            //Spawn random pieces
            string spriteName = SplatPiecesCommon[Random.Range(0, SplatPiecesCommon.Length)];
            // Common pieces always fade, and they fall with depth only in an overkill.
            SpawnPiece(spriteName, SplatCommonScaleRange, true, overkill);

            //Might seem a bit weird, but alright
            i++;
        }
    }

    protected void SpawnMultiSplat(float radius, int splatCount, bool atBottom = false)
    {
        for (int i = 0; i < splatCount; i++)
        {
            Vector3 position = Transform.position + (Vector3)(Random.insideUnitCircle * radius);

            if (atBottom)
            {
                // Layer offset -2 puts the splat under this fly's sprite, and +1 puts it over.
                SpawnRelativeEffect(SplatEffect, position, -2);
            }
            else
            {
                SpawnRelativeEffect(SplatEffect, position, 1);
            }
        }
    }

	protected void SpawnRelativeEffect(string prefab, Vector3? position = null, int layerOffset = 1)
	{
        position = position ?? Transform.position;

		//Spawn effect
		tk2dSprite effectSprite = PoolingSystem.Instance.Get<tk2dSprite>(prefab, position.Value, Utility.RandomRotation());

		if (effectSprite != null)
        {
            effectSprite.SortingOrder = _sprite.SortingOrder + layerOffset;
        }
	}

	protected void Evade()
	{
        // The fly jumps 9 up or down at random, and x gets a random value from -1 to 4. The result
        // then decays like any burst.
        Vector2 burst = Random.value > 0.5f ? Vector2.up : Vector2.down;
        burst.y *= 9;
        burst.x = Random.Range(-1f, 4f);

        BurstVelocity = burst;
	}

    protected void AddScore()
    {
        ComboSystem.AddKill(Data.ComboValue, Data.ScoreValue, Transform.position);
    }

    private void SpawnPiece(string spriteName, Vector2? scaleRange = null, bool fade = false, bool hasDepth = true)
    {
        //Spawn effect
        Particle effect = PoolingSystem.Instance.Get<Particle>("Enemies/FlyPiece", Transform.position, Utility.RandomRotation(), PoolType.LIMIT);

		// The pool may return nothing; in that case no piece is spawned.
		if (effect == null)
		{
			return;
		}

        float duration;
        float fadeDuration;
        float gravity;
        float spreadRadius;
        float height;

        // Fading pieces live 0.25 to 0.5 seconds by default and fade for their whole life. They
        // fall only when they have depth and the fly is airborne, and spread 25% less without
        // depth.
        if (fade)
        {
            duration = Random.Range(SplatCommonFadeTimeRange.x, SplatCommonFadeTimeRange.y);
            fadeDuration = duration;
            gravity = !hasDepth || IsGrounded ? 0 : 0.15f;
            spreadRadius = hasDepth ? SplatVelocityModifier : SplatVelocityModifier * 0.75f;

            effect.Setup(Random.insideUnitCircle * spreadRadius, duration, fadeDuration, gravity: gravity);
        }
        else
        {
            height = !hasDepth || IsGrounded ? 0 : 0.2f;

            effect.Setup(Random.insideUnitCircle * SplatVelocityModifier, gravity: height);
        }

        effect.Sprite.SetSprite(spriteName);
        // Pieces sort two layers above the fly.
        effect.Sprite.SortingOrder = _sprite.SortingOrder + 2;

        //Post-set scale if given
        if (scaleRange.HasValue)
        {
            effect.Sprite.scale = Vector3.one * Random.Range(scaleRange.Value.x, scaleRange.Value.y);
        }
        else
        {
            effect.Sprite.scale = Vector3.one;
        }
    }

    /// <summary>
    /// Skips zero damage. Otherwise it jitters the hit point by up to 0.25 before spawning
    /// HurtEffect.
    /// </summary>
    private void DoHitSplash(Vector2? hitLocation, float damage)
    {
        //For invincible targets
        if (damage == 0)

        {
            return;
        }

        //Position
        Vector2 effectPosition = hitLocation.HasValue ? hitLocation.Value : (Vector2)Transform.position;
        effectPosition += Random.insideUnitCircle * 0.25f;

        //Actual spawn call
        PoolingSystem.Instance.Get(HurtEffect, (Vector3)effectPosition, Utility.RandomRotation(), PoolType.LIMIT);
    }

    /// <summary>
    /// Ignored once dead. The end zone tag only sets the flag and skips the bee check.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (!Health.IsAlive)
        {
            return;
        }

        if (collider.tag == EndZoneTag)
        {
            _atEndZone = true;
            return;//used to continue hit-check, but we don't need to do that
        }

        //Flies can only be hit by bee objects
        BeeBase bee = collider.GetComponent<BeeBase>();
        if (bee != null)
        {
            OnBeeHit(bee);
        }
    }

    void OnEnable()
    {
        // The pooled health bar follows this object's enabled state.
        if (_healthBar)
        {
            _healthBar.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        // Stops the looping fly sound when the object is disabled.
        if (_flySoundResult != null && _flySoundResult.ActingVariation != null)
        {
            _flySoundResult.ActingVariation.Stop();
        }

        if (_healthBar)
        {
            _healthBar.gameObject.SetActive(false);
        }
    }

    protected virtual void OnDrawGizmos()
    {
        if (CorpseHitSphereRadius > 0)
        {
            Gizmos.color = Color.cyan;
            Gizmos.DrawWireSphere(transform.position, CorpseHitSphereRadius);
        }
    }
}
