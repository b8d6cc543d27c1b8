/*
 * Moves an enemy that bursts out of the ground and then bounces along it. OnSetup places it below
 * the ground line and spawns a hole prefab. While _appearing, its upward speed is reset each frame
 * until it rises above the line, after which gravity applies. On each landing it is snapped to the
 * line and stopped, and on the first grounded frame the camera shakes. A randomized cooldown that
 * ticks only while grounded triggers the next jump, and its scale is squashed and stretched by the
 * sign of its vertical velocity.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class FlyMonster : FlyBase
{
  private float _jumpCooldown, _groundedTimer;
  private float _scaleOffset, _scaleOffsetTarget, _scaleOffsetVelocity;
  private bool _appearing;
  
  public float JumpVelocity;
  public float JumpInterval;
  public float GroundLevelOffset = 3.3f;
  public float JumpScaleMod = 20.0f;
  public float GroundHitShake = 0.5f;
  public string HolePrefab = "Enemies/MonsterSpawnHole";
  
  protected override void OnAwake()
  {
    PoolingSystem.Instance.Prepare(HolePrefab, 3);
  }

  protected override void OnSetup()
  {
    Vector3 pos = Transform.position;
    pos.y = GameController.Instance.GroundLevel + GroundLevelOffset;
    
    RenewJumpCooldown();
    _groundedTimer = 0f;
    _scaleOffset = 0.2f;
    _scaleOffsetVelocity = 0f;
    _appearing = true;
    
    // OFFSET TO THE LEFT
    pos += new Vector3(Random.Range(-5f, -8f), Random.Range(-8.5f, -11f), 0f);
    Transform.position = pos;
    Vector3 holePos = new Vector3(pos.x - 1f, GameController.Instance.GroundLevel, 0f);
    
    PoolingSystem.Instance.Get(HolePrefab, holePos, null);
  }
  
  protected override void OnAliveUpdate()
  {
    Vector3 pos = Transform.position;
    float aboveGround = pos.y - (GameController.Instance.GroundLevel + GroundLevelOffset);
    
    if (aboveGround <= 0.001f && !_appearing)
    {
      // LANDED
      if (_groundedTimer == 0)
      {
        GameController.Instance.ShakeCamera(GroundHitShake);
				MasterAudio.PlaySound("Effect_MonsterBounce");
      }
      pos.y = GameController.Instance.GroundLevel + GroundLevelOffset;
      aboveGround = 0f;
      _velocity = Vector3.zero;
    }
    else
    {
      // JUMP MOVEMENT
      _velocity.x = Velocity * DifficultyModifier;
    }
    Transform.position = pos;
    
    
    // SUSPEND UPWARDS & IN DOWNWARDS MID-AIR
    if (aboveGround > 0)
    {
      _appearing = false;
      _velocity.y += Physics2D.gravity.y * Time.deltaTime;
    }
    
    // INITIAL JUMP DURING APPEAR
    if (_appearing)
    {
      _velocity.y = JumpVelocity * Random.Range(1f, 1.5f);
    }
    
    // TRANSFORM ANIMATION
    if (_velocity.y > 0f)
    {
      _scaleOffsetTarget = 0.2f;
    }
    else if (_velocity.y < 0f)
    {
      _scaleOffsetTarget = -0.2f;
    }
    else
    {
      _scaleOffsetTarget = 0f;
    }
    
    float scaleSmoothTime = (aboveGround == 0f) ? 0.2f : 0.5f;
    _scaleOffset = Mathf.SmoothDamp(_scaleOffset, _scaleOffsetTarget, ref _scaleOffsetVelocity, scaleSmoothTime);
    // With _scaleOffset 0.2 the scale is (0.8, 1.2), taller while rising and wider while falling;
    // it eases faster on the ground (0.2 s) than in the air (0.5 s).
    Transform.localScale = new Vector3(1 - _scaleOffset, 1 + _scaleOffset, 1);
    
    // ON-GROUND TIMING
    if (aboveGround == 0f && !_appearing)
    {
      _jumpCooldown -= Time.deltaTime * TimeScaleModifier();
      _groundedTimer += Time.deltaTime * TimeScaleModifier();
    }
    else
    {
        _groundedTimer = 0;
    }
    
    // JUMP DURING JUMPING TIME
    if (_jumpCooldown <= 0)
    {
      RenewJumpCooldown();
      // Adds between two thirds of JumpVelocity and the full value.
      _velocity.y += JumpVelocity - Random.value * (JumpVelocity / 3);
      MasterAudio.PlaySound("Effect_MonsterBounce");
    }
    

    base.OnAliveUpdate();
  }
  
  private void RenewJumpCooldown()
  {
    // Adds to the current value, so an overshoot below zero shortens the next wait; each call adds
    // between JumpInterval/2 and JumpInterval.
    _jumpCooldown += JumpInterval - Random.value * (JumpInterval / 2);
  }
  
  protected override void OnDeath()
  {
    if (_velocity.y > 0)
    {
      // Only upward speed is halved on death.
      _velocity.Scale(new Vector3(1f, 0.5f, 1f));
    }
    base.OnDeath();
  }

}
