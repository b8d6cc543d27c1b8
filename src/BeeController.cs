/*
 * Runs one bee in battle. Setup reads per-Level stats from bee data, registers the health
 * callbacks, takes a pooled weapon once and picks an ability by Level, so it must run before
 * Update relies on them. While the bee is alive, each Update charges heat while the weapon fires
 * and sets a target position from the game state. During play it also fires, aims at the nearest
 * target and dodges, then smooths the position, adds hover noise and sets the sprite and
 * indicators. Whip drops heat and reloads, and OnHurt calls it too. Once dead, the bee falls and
 * spins, hides its bars, and returns to the pool when it is off screen.
 */
using System;
using UnityEngine;
using BriraVel;
using DarkTonic.MasterAudio;


[RequireComponent(typeof(Collider2D))]
public class BeeController : BeeBase {
    /// <summary>
    /// Shared by all bees and filled on the first Awake; the dodge check in Update reads it.
    /// </summary>
    private static LayerMask __heatDodgeMask;
    /// <summary>
    /// Shared result buffer for FindTarget, so each search looks at no more than 32 colliders.
    /// </summary>
    private static Collider2D[] __targetCache = new Collider2D[32];


    /// <summary>
    /// Seconds of hurt lock after taking damage or being whipped; IsHurt compares both timers
    /// against it.
    /// </summary>
    private const float _hurtDuration = 0.8f;
    /// <summary>
    /// Smoothing time for SmoothDamp; larger values make the bee trail its target more slowly.
    /// </summary>
    private const float _positionSmoothTime = 0.6f;

    // --- objects ---
    public tk2dSprite Head;
    public PulseScaler Wings;
    public GameObject TrailRoot;

    public tk2dSprite ReloadIndicator;
    public tk2dSprite AbilityIndicator;

    // --- params ---
    public string IdleSprite;
    public string AttackSprite;
    public string ReloadSprite;
    public string BeemaniaSprite;
    public string HeatSprite;
    public string DamageSprite;
    public string DeadSprite;

    [SoundGroup]
    public string HitSound;
    [SoundGroup]
    public string DeathSound;
    [SoundGroup]
    public string WhipSound;

    public int Level;

    // --- weapon ---
    public string WeaponPrefab;
    public LayerMask AttackTargetMask;
    public Transform WeaponAnchor;
    public BeeAmmoBarController AmmoBar;
    public BeeAbilityBarController AbilityBar;

    /// <summary>
    /// Added to the anchor when the bee spawns without a given position and after victory or
    /// defeat, so it flies in from, or out to, that offset.
    /// </summary>
    public Vector3 AwayOffset;
    /// <summary>
    /// Units per second, scaled by the aspect factor, that the target moves left each frame while
    /// reloading.
    /// </summary>
    public float ReloadFallbackSpeed = 1.0f;

    #region STATE
    private ParticleSystem[] _trailEmitters;

    /// <summary>
    /// Smoothed position before hover noise; the noise is added only to Transform.position, so it
    /// never builds up here.
    /// </summary>
    private Vector3 _currentPosition;
    private Vector3 _targetPosition;
    /// <summary>
    /// Random start in Setup, so bees hover out of phase; Update advances it at a rate that depends
    /// on heat.
    /// </summary>
    private float _positionNoiseTimer;

    /// <summary>
    /// Charge from 0 to 1 toward the next heat level; it is reset to 0 when the level rises, on a
    /// whip and during BriraVel.
    /// </summary>
    private float _heatProgress;

    // --- attack ---
    private BeeWeaponBase _weapon;
    /// <summary>
    /// Chosen by Level in Setup; null for any level outside 2 to 6, which turns off ability use and
    /// recharge.
    /// </summary>
    private BeeAbilityBase _ability;

    public BeeWeaponBase Weapon {
        get {
            return _weapon;
        }
    }

    /// <summary>
    /// A dead bee counts as hurt, so it can take no action. While BriraVel is active the bee is
    /// never hurt-locked. Otherwise the lock lasts _hurtDuration after taking damage or being
    /// whipped.
    /// </summary>
    public bool IsHurt {
        get {
            if(!Health.IsAlive) {
                return true;
            }

            return !BriraVelSystem.BBActive &&
                   (Health.TimeSinceHurt < _hurtDuration ||
                    TimeSinceLastWhip < _hurtDuration
                    );
        }
    }


    /// <summary>
    /// Always false, so the IsAttacking term in CanDoAction never blocks an action.
    /// </summary>
    public bool IsAttacking {
        get {
            return false;
        }
    }

    /// <summary>
    /// Reloading is not reported during BriraVel or after the game has finished. This stops the
    /// reload sprite, the indicator and the backward drift.
    /// </summary>
    public bool IsReloading {
        get {
            if(BriraVelSystem.BBActive || GameController.Instance.HasFinished) {
                return false;
            }

            return _weapon != null && _weapon.IsReloading;
        }
    }

    /// <summary>
    /// Besides CanDoAction, both stats read in Setup must be positive.
    /// </summary>
    public bool CanAttack {
        get {
            return CanDoAction() && AttackDamage > 0f && AttackReload > 0f;
        }
    }

    /// <summary>
    /// The ability must exist and report itself usable, and the bee must not be hurt-locked while
    /// the game is running.
    /// </summary>
    public bool CanUseAbility {
        get {
            return _ability != null && !IsHurt && _ability.IsUsable && GameController.Instance.GameState == GameController.State.RUNNING;
        }
    }

    public float AttackDamage { get; private set; }
    public float AttackReload { get; private set; }
    public float LastWhipTime { get; private set; }
    /// <summary>
    /// Because Setup sets LastWhipTime to float.MinValue, this value starts huge, so a new bee is
    /// not whip-locked.
    /// </summary>
    public float TimeSinceLastWhip { get { return Time.time - LastWhipTime; } }


    /// <summary>
    /// Zero when the BattleHeat feature is off; heat then never rises in Update, and the hover
    /// noise speed stays at its base.
    /// </summary>
    public int HeatLevelLimit {
        get {
            return DataManager.GetSettings().Features.BattleHeat
                ? DataManager.GetBeeData().BattleHeatLevelLimit
                : 0;
        }
    }

    #endregion

    #region METHODS
    protected override void Awake() {
        // A mask value of 0 means it has not been computed yet, so the lookup runs only once per
        // session.
        if(__heatDodgeMask == 0) {
            __heatDodgeMask = LayerMask.GetMask("Fly", "Projectile");
        }
        base.Awake();
        if(TrailRoot != null) {
            _trailEmitters = TrailRoot.GetComponentsInChildren<ParticleSystem>();
        }
    }

    /// <summary>
    /// Prepares a bee for use, including one taken back from the pool. Pass instantSpawnPosition to
    /// place it at once; otherwise it appears at parent plus AwayOffset and smooths toward its
    /// anchor once play runs.
    /// </summary>
    public void Setup(Vector3? instantSpawnPosition = null) {
        Reset();

        // get stats
        var data = DataManager.GetBeeData();
        AttackDamage = Utility.ArrayGet(data.AttackDamage, Level);
        AttackReload = Utility.ArrayGet(data.AttackReload, Level);

        // Registers OnDeath and OnHurt, so damage scaling and whip-on-hit go through this class.
        Health.Setup(Utility.ArrayGet(data.Health, Level), 0f, OnDeath, OnHurt);

        // Set positions
        if(instantSpawnPosition.HasValue) {
            _targetPosition = instantSpawnPosition.Value;
        }
        else {
            _targetPosition = Transform.parent.position + AwayOffset;
        }
        // Setting both positions equal keeps SmoothDamp from gliding from wherever a pooled bee
        // last was.
        _currentPosition = _targetPosition;
        _positionNoiseTimer = UnityEngine.Random.value * 1000f;

        // Set heat level
        _heatProgress = 0f;
        HeatLevel = 0;

        Transform.position = _currentPosition;

        // Clears any lock left from an earlier whip.
        LastWhipTime = float.MinValue;

        // setup weapon
        if(_weapon == null && !string.IsNullOrEmpty(WeaponPrefab)) {
            _weapon = PoolingSystem.Instance.Get<BeeWeaponBase>(WeaponPrefab);
        }
        if(_weapon != null) {
            // Passing false keeps the weapon's local placement relative to the anchor, not its old
            // world position.
            _weapon.transform.SetParent(WeaponAnchor, false);
        }

        if(AmmoBar != null) {
            AmmoBar.Setup(_weapon);
        }

        // setup ability
        switch(Level) {
            case 2: _ability = new BeeAbilityGrenade(); break;
            case 3: _ability = new BeeAbilityCannon(); break;
            case 4: _ability = new BeeAbilityMolotov(); break;
            case 5: _ability = new BeeAbilityBarrage(); break;
            case 6: _ability = new BeeAbilityBombardment(); break;
            default: _ability = null; break;
        }

        if(AbilityBar != null) {
            AbilityBar.Setup(_ability);
        }
    }


    /// <summary>
    /// Does alive and dead handling, then calls base.Update, except when a dead bee is released to
    /// the pool.
    /// </summary>
    protected override void Update() {

        if(Health.IsAlive) {

            var data = DataManager.GetBeeData();

            #region Heat level
            if(BriraVelSystem.BBActive) {
                HeatLevel = 0;
                _heatProgress = 0f;
            }
            else {
                // Heat charges only while the weapon fires. For example, with a charge time of 2,
                // two seconds of steady firing fill the progress.
                if(_weapon != null && _weapon.IsFiring && data.BattleHeatChargeTime > 0f) {
                    _heatProgress = Mathf.Clamp01(_heatProgress + Time.deltaTime / data.BattleHeatChargeTime);
                }

                // A full charge raises the level only when no Fly or Projectile collider is near.
                // The circle is centred 0.4 of the zone size ahead, with a radius of 0.6. For a
                // size of 5, that is centre 2 right and radius 3, covering x from -1 to 5.
                // Otherwise progress stays at 1 and the check repeats every frame.
                if(_heatProgress == 1.0f && HeatLevel < HeatLevelLimit) {
                    var coll = Physics2D.OverlapCircle(
                         Transform.position + Vector3.right * data.BattleHeatDangerZoneSize * 0.4f,
                        data.BattleHeatDangerZoneSize * 0.6f,
                        LayerMask.GetMask("Fly", "Projectile"));
                    if(coll == null) {
                        HeatLevel++;
                        _heatProgress = 0f;
                        BriraVelSystem.NotifyHeatAdvance();
                    }
                }
            }
            #endregion

            #region update logic
            switch(GameController.Instance.GameState) {
                case GameController.State.DEFEAT:
                case GameController.State.VICTORY: {

                        _targetPosition = CalculateAnchorPosition() + AwayOffset;
                    }
                    break;

                case GameController.State.INTRO:
                case GameController.State.SETUP:
                    break;

                case GameController.State.RUNNING: {

                        #region position --------------------------------
                        bool standsStill = true;

                        if(_weapon != null) {
                            // Holding N fires with targeting skipped, whether or not the bee is
                            // hurt-locked.
                            if(Input.GetKey(KeyCode.N)) {
                                UseWeapon(true);
                            }
                            else if(!IsHurt) {
                                UseWeapon();

                                // While reloading, the target keeps moving left every frame, so
                                // the bee drifts further back until the reload ends.
                                if(IsReloading) {
                                    standsStill = false;
                                    _targetPosition += Vector3.left * ReloadFallbackSpeed * BriraVel.Profile.AspectRatioFactor * Time.deltaTime;
                                }
                            }
                        }

                        // Standing still puts the target at the anchor, pushed forward by heat.
                        // For example, level 2, advance 1.5 and aspect factor 1 give 3 units
                        // right.
                        if(standsStill) {
                            _targetPosition = CalculateAnchorPosition() + Vector3.right *
                                BriraVel.Profile.AspectRatioFactor * HeatLevel * data.BattleHeatAdvance;
                        }
                        #endregion

                        if(_ability != null) {
                            _ability.Update();
                        }

                        #region target
                        // Turns at 0.4 radians per second toward the target from FindTarget.
                        // Rotation stops once the bee is within a dot of 0.995 of it, unless no
                        // target was found, in which case it eases back to facing right.
                        if(CanDoAction()) {
                            var targetDir = FindTarget(0.96f);
                            if(targetDir == Vector3.right || Vector3.Dot(targetDir, Transform.right) < 0.995f) {
                                Transform.right = Vector3.RotateTowards(Transform.right, targetDir,
                                    0.4f * Time.deltaTime, 1.0f);
                            }
                        }
                        else {
                            Transform.right = Vector3.RotateTowards(Transform.right,
                                Vector3.right, 0.4f * Time.deltaTime, 1f);
                        }
                        #endregion

                        // While heated, any Fly or Projectile within the dodge range forces a
                        // whip. This drops heat to 0, pulls the target back to the anchor and
                        // starts the whip lock.
                        if(HeatLevel > 0) {
                            float range = DataManager.GetBeeData().BattleHeatDodgeRange;
                            var hit = Physics2D.OverlapCircle(Transform.position, range, __heatDodgeMask);
                            if(hit != null) {
                                Whip(false, true);
                            }
                        }

                    }
                    break;
            }
            #endregion

            #region position --------------------
            // _velocity is also the fall speed in the dead branch, so a bee that dies keeps its
            // last smoothing velocity as it starts to fall.
            _currentPosition = Vector3.SmoothDamp(_currentPosition, _targetPosition, ref _velocity, _positionSmoothTime);

            float noiseRange = 0.75f;
            Transform.position = _currentPosition + (Vector3)Utility.NoiseVector(0f, _positionNoiseTimer, noiseRange, noiseRange, 1f);
            #endregion
            #region sprite ---------------------
            // Sprite priority: BriraVel, then hurt, then reloading, then heated, then idle.
            if(BriraVelSystem.BBActive) {
                Head.SetSprite(BeemaniaSprite);
            }
            else if(IsHurt) {
                Head.SetSprite(DamageSprite);
            }
            else if(IsReloading) {
                Head.SetSprite(ReloadSprite);
            }
            else if(HeatLevel > 0) {
                Head.SetSprite(HeatSprite);
            }
            else {
                Head.SetSprite(IdleSprite);
            }

            if(Wings != null) {
                Wings.enabled = true;
            }

            if(_trailEmitters != null) {
                foreach(var emitter in _trailEmitters) {
                    var emissionModule = emitter.emission;
                    // Trails show whenever the bee could act apart from the game state.
                    emissionModule.enabled = CanDoAction(true);
                }
            }

            // Indicators change only when both are assigned. Reloading takes priority over showing
            // the ability as ready.
            if(ReloadIndicator != null && AbilityIndicator != null) {
                if(IsReloading) {
                    ReloadIndicator.gameObject.SetActive(true);
                    AbilityIndicator.gameObject.SetActive(false);
                }
                else if(CanUseAbility) {
                    AbilityIndicator.gameObject.SetActive(true);
                    ReloadIndicator.gameObject.SetActive(false);
                }
                else {
                    ReloadIndicator.gameObject.SetActive(false);
                    AbilityIndicator.gameObject.SetActive(false);
                }
            }


            #endregion
            // Sets the hover noise speed: 0.5 base and 2.5 during BriraVel. Heat adds up to
            // almost 2; for example, with a limit of 3 and level 3 it is 0.5 + 2/4·3 = 2.
            float posNoiseDurationFactor = 0.5f;
            if(BriraVelSystem.BBActive) {
                posNoiseDurationFactor = 2.5f;
            }
            else if(HeatLevelLimit > 0) {
                posNoiseDurationFactor += 2f / (HeatLevelLimit + 1) * HeatLevel;
            }

            _positionNoiseTimer += Time.deltaTime * posNoiseDurationFactor;

        } // if is alive
        else {
            // A dead bee is moved by hand under 2D gravity while it spins at 220 degrees per
            // second.
            var gravity = (Vector3)Physics2D.gravity;
            _velocity += gravity * Time.deltaTime;
            Transform.position += _velocity * Time.deltaTime;
            Transform.Rotate(0f, 0f, -220f * Time.deltaTime);

            Head.SetSprite(DeadSprite);
            if(Wings != null) {
                Wings.enabled = false;
            }
            if(_trailEmitters != null) {
                foreach(var emitter in _trailEmitters) {
                    var emissionModule = emitter.emission;
                    emissionModule.enabled = false;
                }
            }

            if(ReloadIndicator != null) {
                ReloadIndicator.gameObject.SetActive(false);
            }
            if(AbilityIndicator != null) {
                AbilityIndicator.gameObject.SetActive(false);
            }

            if(AmmoBar != null) {
                AmmoBar.gameObject.SetActive(false);
            }
            if(AbilityBar != null) {
                AbilityBar.gameObject.SetActive(false);
            }

            // Once off screen the bee goes back to the pool, and the early return skips
            // base.Update for this frame.
            if(!_renderer.isVisible) {
                PoolingSystem.Release(this.gameObject);
                return;
            }
        }


        base.Update();
    }


    /// <summary>
    /// Callers must make sure _weapon is not null. Heat speeds up firing: level 2 with 0.25 per
    /// level passes 1.5. The value Use returns is passed to the ability's Recharge.
    /// </summary>
    public void UseWeapon(bool skipTargeting = false) {
        var data = DataManager.GetBeeData();
        // shoot
        var chargeTime = _weapon.Use(
            skipTargeting,
            1f + HeatLevel * data.BattleHeatAttackSpeedPerLevel);

        // recharge ability
        if(_ability != null) {
            _ability.Recharge(chargeTime);
        }
    }


    /// <summary>
    /// Whips only while reloading or heated and not hurt-locked. Unless forced, it also needs the
    /// ability to be unusable, so a manual press with a ready ability uses the ability instead.
    /// Returns true if the bee whipped or the ability reports use.
    /// </summary>
    public bool Whip(bool isManual = true, bool force = false) {
        bool didWhip = false;

        if(IsReloading || HeatLevel > 0) {
            if(!IsHurt) {
                if(force || !CanUseAbility) {
                    // always reload if reloading
                    if(_weapon != null) {
                        _weapon.Reload();
                    }

                    // reset heat
                    _heatProgress = 0f;
                    HeatLevel = 0;

                    // The target returns to the plain anchor, without the heat advance added in
                    // Update.
                    _targetPosition = CalculateAnchorPosition();

                    // Starts the whip lock. Because Whip needs !IsHurt, no further whip can happen
                    // for _hurtDuration unless BriraVel is active.
                    LastWhipTime = Time.time;

                    didWhip = true;
                }
            }
        }


        // Effects, sounds and the whip statistic are only for manual whips; forced dodges and hits
        // stay silent.
        if(didWhip) {
            if(isManual) {
                BattleUtility.SpawnEffect(Transform.position, "Battle/AnnouncementWhip");
                MasterAudio.PlaySound("Whip");
                if(!string.IsNullOrEmpty(WhipSound)) {
                    MasterAudio.PlaySound(WhipSound);
                }
                GameController.Instance.Stats.BeeWhipped++;
            }
        }
        else if(isManual) {
            if(CanUseAbility) {
                didWhip = _ability.Use(this);
            }
        }


        return didWhip;
    }


    /// <summary>
    /// ignoreGameState lets the trail check ask the same question outside the RUNNING state.
    /// </summary>
    public override bool CanDoAction(bool ignoreGameState = false) {
        return (GameController.Instance.GameState == GameController.State.RUNNING || ignoreGameState) &&
                Health.IsAlive &&
                !IsAttacking && !IsReloading && !IsHurt;
    }


    /// <summary>
    /// Scales incoming damage: 0 in god mode, then the heat modifier for the current level, then
    /// the BriraVel modifier. For example, modifiers [1, 1.2, 1.5] at level 2 turn 10 damage into
    /// 15. The multiplier reads HeatLevel before the forced whip resets it.
    /// </summary>
    private float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType) {
        // The hit sound plays only when the raw damage is below Health.Value.
        if(!string.IsNullOrEmpty(HitSound) && damage < Health.Value) {
            MasterAudio.PlaySound(HitSound);
        }

        float damageMultiplier = GameController.Instance.GodModeEnabled ? 0f : 1f;
        var hurtModifiers = DataManager.GetBeeData().BattleHeatHurtModifiers;
        if(hurtModifiers != null && hurtModifiers.Length > 0) {
            damageMultiplier *= Utility.ArrayGet(hurtModifiers, HeatLevel);
        }
        damageMultiplier *= BriraVelSystem.BBActive ? DataManager.GetBeeData().BB_HurtModifier : 1f;

        Whip(false, true);

        // don't bother if game is over
        return GameController.Instance.HasFinished ? 0f : damage * damageMultiplier;
    }


    /// <summary>
    /// Plays the death sound and counts the loss; the falling and release are handled in Update.
    /// </summary>
    private void OnDeath() {
        if(!string.IsNullOrEmpty(DeathSound)) {
            MasterAudio.PlaySound(DeathSound);
        }

        // save stats
        GameController.Instance.Stats.BeesLost++;
    }


    /// <summary>
    /// Returns the parent position when there are at most one anchor, no living bees, or as many
    /// living bees as anchors. Otherwise living bees spread evenly along the anchor line, with t =
    /// (selfIndex + 0.5) / alive.
    /// </summary>
    private Vector3 CalculateAnchorPosition() {
        var player = GameController.Instance.Player;
        int aliveBees = player.RealBeeCount;
        if(player.BeeAnchors.Count <= 1 || aliveBees == 0 || aliveBees == player.BeeAnchors.Count) {
            return Transform.parent.position;
        }

        int selfIndex = 0;
        // The search starts at index 1, so a bee at index 0, or one not in the list, keeps
        // selfIndex 0.
        for(int i = 1; i < player.Bees.Count; ++i) {
            if(player.Bees[i] == this) {
                selfIndex = i;
                break;
            }
        }

        float normalised = 1f / aliveBees;
        float t = normalised * 0.5f;
        if(selfIndex > 0) {
            t += selfIndex * normalised;
        }

        // With anchors at x = 0, 1, 2, 3, the spacing is -1, so start is -0.5 and end is 3.5. Two
        // living bees then get t = 0.25 and 0.75, at x = 0.5 and 2.5.
        var anchorDistance = (player.BeeAnchors[0].Transform.position - player.BeeAnchors[1].Transform.position);
        var realStart = player.BeeAnchors[0].Transform.position + anchorDistance * 0.5f;
        var realEnd = player.BeeAnchors[player.BeeAnchors.Count - 1].Transform.position - anchorDistance * 0.5f;
        var realDistance = realEnd - realStart;

        var anchor = realStart + realDistance * t;
        // Slow vertical sway whose amplitude is a quarter of each bee's share of the line's
        // vertical span.
        var yShift = Mathf.Sin((Timer + Seed) * 0.7f) * (realDistance.y / aliveBees) * 0.25f;
        anchor.y += yShift;
        return anchor;
    }

    /// <summary>
    /// Searches a box from the firing point, RangeX forward and 8 units tall. It picks the nearest
    /// living Health whose direction has a dot above dotTreshold with the firing point's right
    /// (0.96 is about 16 degrees). If nothing qualifies, it returns Vector3.right.
    /// </summary>
    private Vector3 FindTarget(float dotTreshold) {
        if(Weapon == null || Weapon.FiringPoint == null) {
            return Vector3.right;
        }

        var firingPoint = Weapon.FiringPoint;
        float rangeX = Weapon.WeaponData.RangeX;
        var A = new Vector2(firingPoint.position.x, firingPoint.position.y + 4f);
        var B = new Vector2(firingPoint.position.x + rangeX, firingPoint.position.y - 4f);
        int count = Physics2D.OverlapAreaNonAlloc(A, B, __targetCache, Weapon.TargetMask);
        if(count == 0) {
            return Vector3.right;
        }

        Vector3 targetDir = Vector3.right;
        float minDistance = float.MaxValue;
        for(int i = 0; i < count; ++i) {
            var health = __targetCache[i].GetComponent<Health>();
            if(health == null || !health.IsAlive) {
                continue;
            }

            var target = __targetCache[i].transform;
            // Squared distance is enough for choosing the nearest target.
            float distance = (firingPoint.position - target.position).sqrMagnitude;
            if(distance < minDistance) {
                var dir = (target.position - firingPoint.position).normalized;
                float dot = Vector2.Dot(firingPoint.right, dir);
                if(dot > dotTreshold) {
                    targetDir = dir;
                    minDistance = distance;
                }
            }
        }

        targetDir.z = 0f;
        return targetDir;
    }


    /// <summary>
    /// Draws the same box that FindTarget searches, so its range can be seen in the editor.
    /// </summary>
    private void OnDrawGizmos() {
        if(Weapon == null) return;

        var firingPoint = Weapon.FiringPoint;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(
            new Vector3(firingPoint.position.x + Weapon.WeaponData.RangeX * 0.5f, firingPoint.position.y, 0f),
            new Vector3(Weapon.WeaponData.RangeX, 8f, 0f));
    }
    #endregion
}
