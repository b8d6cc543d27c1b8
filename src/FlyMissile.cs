/*
 * Drives an enemy that hops between points, locks onto a random bee and fires a volley of pooled
 * missiles at it. OnAliveUpdate runs a cycle on _relocateTimer, which grows by deltaTime times
 * DifficultyModifier. At RelocateInterval it picks a new destination and drops the target. After
 * MovementSmoothTime it takes a target, and after a further TargetToFireTime it fires up to
 * Data.SpawnCount shots. Its position is the SmoothDamp-ed base point plus the AIWanderer offset,
 * and LateUpdate places a spinning indicator over whatever target the AIBeeTargeter holds.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using BriraVel;

[RequireComponent(typeof(AIBeeTargeter))]
[RequireComponent(typeof(AIWanderer))]
public class FlyMissile : FlyBase
{
  public Bounds MovementBounds;
	public float MovementSmoothTime, RelocateInterval;
  private AIWanderer _wanderer;
  private AIBeeTargeter _targeter;
  /// <summary>
  /// Grows by 2 units per second once the level has finished and shifts each later random
  /// destination to the right, so it only takes effect at the next relocation.
  /// </summary>
  private float _positionOffsetX;
  private float _relocateTimer;
  private int _fireCount;
  private float _fireTimer;
  /// <summary>
  /// _basePosition is the damped point without the wander offset, and _movementTarget is where that
  /// point is heading.
  /// </summary>
  private Vector3 _basePosition, _movementTarget;
  [SoundGroup] public string MissileSound;
  public string ProjectilePrefab;
  public float TargetToFireTime;
  public Transform FireOrigin;
  public tk2dSprite TargetIndicator;
  public Vector3 TargetIndicatorOffset;
  
  public bool DEBUGMovement;
  
  protected override void OnAwake()
  {
    _wanderer = GetComponent<AIWanderer>();
    _targeter = GetComponent<AIBeeTargeter>();
  }
  protected override void OnSetup()
  {
    _basePosition = Transform.position;
    _movementTarget = _basePosition;
    _positionOffsetX = 0;
    _relocateTimer = 0;
    _fireCount = 0;
    _fireTimer = 0;
    
    _targeter.RemoveTarget();
  }
  protected override void OnAliveUpdate()
  {
    // SPEED UP ON LEVEL SUCCESS
    if (GameController.Instance.HasFinished)
    {
      _positionOffsetX += Time.deltaTime * 2f;
    }
    
    // RELOCATE
    if (_relocateTimer >= RelocateInterval)
    {
      Vector3 offset = Vector3.right * _positionOffsetX;
        // STILL BRINGING PLAYER UP
      if (GameController.Instance.Player.RealBeeCount == 0 && Timer > RelocateInterval * 2.5f)
      {
        // With no real bees and the fly older than 2.5 relocation intervals, it heads 10 units
        // left of the player instead of to a random point.
        _movementTarget = GameController.Instance.Player.Transform.position + Vector3.left * 10f;
      }
      else
      {
        _movementTarget = (Vector3)Utility.RandomVectorInBounds(MovementBounds) + offset;
      }
      _relocateTimer = 0;
      _fireCount = 0;
      _fireTimer = 0;
      
      _targeter.RemoveTarget();
    }
    
    // TAKE TARGET
    if (_relocateTimer >= MovementSmoothTime && _targeter.Target == null)
    {
      _targeter.TakeRandomTarget();
    }
    
    // FIRE
    if (_relocateTimer >= MovementSmoothTime + TargetToFireTime && _fireCount < Data.SpawnCount)
    {
      // _fireTimer starts at 0, so the first shot is immediate; with SpawnRate 0.5 and
      // DifficultyModifier 1 the next one follows about 0.5 s later. _fireCount is counted even
      // when Fire returns early.
      if (_fireTimer <= 0)
      {
        _fireTimer += Data.SpawnRate;
        _fireCount++;
        Fire();
      }
      _fireTimer -= Time.deltaTime * DifficultyModifier;
    }
    
    // MOVEMENT
    _basePosition = Vector3.SmoothDamp(_basePosition, _movementTarget, ref _velocity, MovementSmoothTime);
    Transform.position = _basePosition + _wanderer.WanderPosition;
    
    // TIME TICK
    _relocateTimer += Time.deltaTime * DifficultyModifier;
  }

  protected override void OnDeadUpdate()
  {
    _targeter.RemoveTarget();
    base.OnDeadUpdate();
  }

  void LateUpdate()
  {
    if (_targeter.Target == null)
    {
      TargetIndicator.gameObject.SetActive(false);
    }
    else
    {
      TargetIndicator.gameObject.SetActive(true);
      Transform indicator = TargetIndicator.transform;
      indicator.position = _targeter.Target.Transform.position + TargetIndicatorOffset + NoiseVector(0.5f, 0.5f, 1f);
      indicator.Rotate(Vector3.forward, 120f * Time.deltaTime);
    }
  }

  private void Fire()
  {
    if (_targeter.Target == null || GameController.Instance.HasFinished) return;
    
    ProjectileMissile missile = PoolingSystem.Instance.Get<ProjectileMissile>(ProjectilePrefab, FireOrigin.position, FireOrigin.rotation);
    
    if (!string.IsNullOrEmpty(MissileSound))
    {
      MasterAudio.PlaySound(MissileSound);
    }
    
    missile.Setup
    (
      _targeter.Target,
      LayerMask.GetMask("Bee"),
      Data.SecondaryDamage,
      20f,
			-1f,
			true
    );
  }
  
  protected override void OnDrawGizmos()
  {
    base.OnDrawGizmos();
    
    if (DEBUGMovement)
    {
      Gizmos.color = Color.green;
      Gizmos.DrawWireCube(MovementBounds.center, MovementBounds.extents * 2);
      Gizmos.DrawWireSphere(_movementTarget, 0.5f);
    }

  }

}
