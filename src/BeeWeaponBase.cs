/*
 * Drives a bee weapon's firing from its per-frame Update: it refreshes state from GetData on
 * enable, and each frame either holds the cooldown while the game is not running or, with
 * AutoFire, calls Use. Use checks ammo, looks for a living target with a circle cast unless told
 * to skip, fires when the cooldown allows and advances the reload and cooldown timers, so both
 * only progress on frames where Use is called. Firing start and end are tracked by frame number: a
 * frame with a target starts firing, and a frame gap ends it through OnFiringEnd. While BBActive
 * is set, rounds are refilled and the BB rate and spread replace the normal ones.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public abstract class BeeWeaponBase : MonoBehaviour
{
    public BeeWeaponData WeaponData { get; private set; }

    public bool AutoFire;
    public LayerMask TargetMask;
    public Transform FiringPoint;

    public tk2dSpriteAnimator FireEffectAnimator;
    public string FireEffectName;

    [SoundGroup]
    public string FiringSound;

    public Transform CasingEjectorPoint;
    public string CasingPrefab;

    private float _lastFireTime;
    private int _lastFireFrame;
    private float _cooldown;
    private int _rounds;
    private float _reloadTimer;

    public float CurrentFireRate
    {
        get
        {
            // Despite the name this is seconds per round: 4 rounds per second gives 0.25, and 0
            // falls back to 1 second.
            float rps = BriraVelSystem.BBActive ? WeaponData.BB_RoundsPerSecond : WeaponData.RoundsPerSecond;
            return rps == 0f ? 1f : 1f / rps;
        }
    }

    public float ReloadFactor
    {
        // Remaining share of the reload, from 1 when it starts down to 0: ReloadTime 2 with 0.5
        // left gives 0.25.
        get { return WeaponData.ReloadTime > 0f ? _reloadTimer / WeaponData.ReloadTime : 0f; }
    }

    public float AmmoFactor
    {
        get
        {
            return BriraVelSystem.BBActive ? 1f : WeaponData.MaxRounds > 0 ? (float)_rounds / WeaponData.MaxRounds : 0f;
        }
    }

    public float TimeSinceFire
    {
        get { return Time.time - _lastFireTime; }
    }

    public bool IsReloading
    {
        get { return _reloadTimer > 0f; }
    }

    public bool IsFiring
    {
        // True within one shot interval of the last shot, unless a reload is running.
        get { return !IsReloading && TimeSinceFire <= CurrentFireRate; }
    }

    protected abstract BeeWeaponData GetData();

    protected abstract void OnFire();

    protected virtual void OnEnable()
    {
        WeaponData = GetData();

        // With no data the object is disabled before any state reset.
        if (WeaponData == null)
        {
            Debug.LogError("BeeWeapon OnSetup returned null BeeWeaponData");
            gameObject.SetActive(false);
            return;
        }

        _lastFireTime = 0f;
        _lastFireFrame = -1;
        _rounds = WeaponData.MaxRounds;
        _cooldown = 0f;
        _reloadTimer = 0f;
    }

    private void OnDisable()
    {
        // A weapon put away while firing ends its firing, so its looping sound stops with it.
        if (_lastFireFrame > 0)
        {
            _lastFireFrame = -1;
            OnFiringEnd();
        }
    }

    private void Update()
    {
        OnUpdate();

        // Firing ends once a whole frame passes without Use finding a target, since _lastFireFrame
        // then lags two or more frames behind.
        if (_lastFireFrame > 0 && _lastFireFrame < Time.frameCount - 1)
        {
            _lastFireFrame = -1;
            OnFiringEnd();
        }

        if (GameController.Instance.GameState != GameController.State.RUNNING)
        {
            // Keeps a full interval pending, so the first shot after play resumes waits one shot
            // interval.
            _cooldown = CurrentFireRate;
            return;
        }

        if (BriraVelSystem.BBActive)
        {
            _rounds = WeaponData.MaxRounds;
        }

        if (AutoFire)
        {
            Use();
        }
    }

    /// <summary>
    /// Attempt to fire, respecting reloading and fire rate.
    /// </summary>
    /// <param name="skipTargeting">If <c>true</c>, do not attempt to find targets in line of fire. Defaults to <c>false</c>.</param>
    /// <returns>The share of the maximum rounds fired by this use.</returns>
    public float Use(bool skipTargeting = false, float fireRateModifier = 1f)
    {
        if (FiringPoint == null)
        {
            Debug.LogWarning("FiringPoint missing from bee weapon.");
            return 0f;
        }

        var fireCount = 0;

        // Weapons with ReloadTime at or below 0.1 skip the ammo check and never start a reload
        // here.
        if (WeaponData.ReloadTime <= .1f || _rounds > 0 || BriraVelSystem.BBActive)
        {
            var fire = skipTargeting || TargetOnRange();

            if (fire)
            {
                if (_lastFireFrame == -1)
                    OnFiringStart();

                _lastFireFrame = Time.frameCount;
            }

            // Since the closing clamp keeps _cooldown at zero or more, a positive fire rate allows
            // at most one shot per call.
            while (fire && _cooldown <= 0f)
            {
                _rounds--;
                fireCount++;
                _cooldown += CurrentFireRate;
                _lastFireTime = Time.time;

                if (FireEffectAnimator != null && !string.IsNullOrEmpty(FireEffectName))
                    FireEffectAnimator.Play(FireEffectName);

                if (CasingEjectorPoint != null && !string.IsNullOrEmpty(CasingPrefab))
                {
                    var casing = PoolingSystem.Instance.Get<Particle>(CasingPrefab, CasingEjectorPoint.position,
                        CasingEjectorPoint.rotation);

                    if (casing == null)
                    {
                        Debug.LogWarning("Bullet casing was missing Particle component.");
                    }
                    else
                    {
                        var casingSpeed = new Vector3(Random.Range(-2f, -6f), Random.Range(2f, 6f), 0f);
                        casing.Setup(casingSpeed);
                    }
                }

                if (!string.IsNullOrEmpty(FiringSound))
                    MasterAudio.PlaySound(FiringSound);

                OnFire();
            }
        }
        else if (_reloadTimer == 0f)
        {
            // Starts a reload only when none is running; the countdown below then runs on each
            // later call.
            _reloadTimer = WeaponData.ReloadTime;
        }

        if (_reloadTimer > 0f)
        {
            _reloadTimer -= Time.deltaTime;

            if (_reloadTimer <= 0f)
            {
                _rounds = WeaponData.MaxRounds;
                _reloadTimer = 0f;
            }
        }

        // fireRateModifier speeds the cooldown: 2 halves the wait between shots.
        _cooldown = Mathf.Max(0f, _cooldown - Time.deltaTime * fireRateModifier);

        // Example: one shot with MaxRounds 20 returns 0.05.
        return WeaponData.MaxRounds == 0 ? 0f : (float)fireCount / WeaponData.MaxRounds;
    }

    public void Reload()
    {
        _rounds = WeaponData.MaxRounds;
        _reloadTimer = 0f;
    }

    protected virtual void OnUpdate()
    {
    }

    protected virtual void OnFiringStart()
    {
    }

    protected virtual void OnFiringEnd()
    {
    }

    protected virtual Quaternion GetRandomAngle()
    {
        var angle = BriraVelSystem.BBActive
            ? Random.Range(-WeaponData.BB_AngleVariance, WeaponData.BB_AngleVariance)
            : Random.Range(-WeaponData.AngleVariance, WeaponData.AngleVariance);

        // Spread is applied around the weapon's own z rotation, in degrees.
        return Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0f, 0f, angle));
    }

    private static readonly RaycastHit2D[] __rayHitCache = new RaycastHit2D[32];

    /// <summary>
    /// Checks for possible targets in the line of fire.
    /// </summary>
    /// <returns><c>true</c>, if one or more targets are in range, <c>false</c> otherwise.</returns>
    protected virtual bool TargetOnRange()
    {
        if (BriraVelSystem.BBActive)
        {
            // Rounds are zeroed, but Update refills them each frame while BriraVel is active, so
            // no reload starts.
            _rounds = 0;
            _reloadTimer = 0f;
            return true;
        }

        // The cast sweeps a circle of radius RangeY along the firing direction for RangeX scaled
        // by the aspect ratio factor, collecting up to 32 hits in the shared static buffer.
        var hitCount = Physics2D.CircleCastNonAlloc(FiringPoint.position, WeaponData.RangeY, FiringPoint.right, __rayHitCache,
            WeaponData.RangeX * BriraVel.Profile.AspectRatioFactor, TargetMask);

        for (var i = 0; i < hitCount; i++)
        {
            var hit = __rayHitCache[i];
            var health = hit.collider.GetComponent<Health>();

            if (health != null && health.IsAlive)
                return true;
        }

        return false;
    }

    private void OnDrawGizmos()
    {
        if (WeaponData != null)
        {
            Gizmos.color = Color.red;

            // Draws the same cast shape as TargetOnRange: the sweep line and the end circle.
            var offset = FiringPoint.right * WeaponData.RangeX * BriraVel.Profile.AspectRatioFactor;
            var endPoint = FiringPoint.position + offset;
            Gizmos.DrawLine(FiringPoint.position, endPoint);
            Gizmos.DrawWireSphere(endPoint, WeaponData.RangeY);
        }
    }
}
