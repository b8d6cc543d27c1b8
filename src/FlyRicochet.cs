/*
 * Runs a fly through three states: it waits on the ground, jumps under reduced gravity and lands
 * again, repeating. A hit of at least DamageThreshold while not ricocheting switches it to
 * Ricocheting, where it spins and bounces inside a rectangle taken from the camera viewport at
 * setup. Later hits while ricocheting fold any pending BurstVelocity into the velocity and clamp
 * each axis to between 15 and its maximum speed, keeping the sign.
 */
using UnityEngine;
using BriraVel;

public class FlyRicochet : FlyBase
{
  public float RicochetRotDegreesPerSecond;
  public float FloatingModifier;
  public float GroundBoundOffset;
  public float SideBoundOffset;
  public float UpperBoundOffset;
  public float GroundedTimeInSeconds;
  public float JumpingPower;
  public float DamageThreshold;
  public float MaxRicochetSpeedX;
  public float MaxRicochetSpeedY;

  private FlyRicochetState _currentState;
  
  private float _groundedTimer;
  private Rect _bounds;
  private float _groundHeight;
  
  private enum FlyRicochetState
  {
    Grounded,
    Jumping,
    Ricocheting
  }
  
  protected override void OnSetup()
  {
    // 1. Calculate initial potitionLocate to the ground
    _groundHeight = GameController.Instance.GroundLevel + GroundBoundOffset;
    Vector3 initialPos = Transform.position;
    initialPos.y = _groundHeight;
    Transform.position = initialPos;
    
    // 2. Calculate bounds based on viewport initial position and size.
    Vector3 worldBottomLeft = Camera.main.ViewportToWorldPoint(new Vector3(0,0,0));
    Vector3 worldTopRight = Camera.main.ViewportToWorldPoint(new Vector3(1,1,0));
    // The rectangle is measured once here, so later camera movement does not move the bounds; only
    // the top and right edges are pulled in by the offsets.
    _bounds = new Rect(new Vector2(worldBottomLeft.x, worldBottomLeft.y), new Vector2(worldTopRight.x - worldBottomLeft.x, worldTopRight.y - worldBottomLeft.y));

    _bounds.yMax -= UpperBoundOffset;
    _bounds.xMax -= SideBoundOffset;
    
    Land();
    
    Health.Setup(500, 0.01f, OnDeath, OnHurt, OnOverkill);
  }

  protected override void OnAliveUpdate()
  {
    switch (_currentState)
    {
      case FlyRicochetState.Grounded:
        GroundedUpdate();
        break;
      case FlyRicochetState.Jumping:
        JumpingUpdate();
        break;
      case FlyRicochetState.Ricocheting:
        RicochetingUpdate();
        break;
    }
    
    base.OnAliveUpdate();
  }

  protected void GroundedUpdate()
  {
    // _groundedTimer holds an absolute Timer value set by Land.
    if (Timer >= _groundedTimer)
    {
      Jump();
    }
  }
    
  protected void RicochetingUpdate()
  {
    // Check Bounds
    Transform.Rotate2D(RicochetRotDegreesPerSecond * Time.deltaTime);
    if (Transform.position.x > _bounds.xMax)
    {
      // Each edge forces the matching component's sign rather than negating it, so a fly still
      // past an edge on the next frame does not flip back.
      _velocity.x = Mathf.Abs(_velocity.x) * -1;
      Vector3 pos = Transform.position;
      pos.Set(_bounds.xMax - 2, Transform.position.y, Transform.position.z);
    }
    if (Transform.position.y > _bounds.yMax)
    {
      _velocity.y = Mathf.Abs(_velocity.y) * -1;
      Vector3 pos = Transform.position;
      pos.Set(Transform.position.x, _bounds.yMax - 2, Transform.position.z);

    }
    if (Transform.position.y <= _groundHeight)
    {
      _velocity.y = Mathf.Abs(_velocity.y);
      Vector3 pos = Transform.position;
      pos.Set(Transform.position.x, (_groundHeight) + 2, Transform.position.z);
    }
  }
  
  protected void JumpingUpdate()
  {
    _velocity.x = ((Vector3.right * Velocity) * 0.6f).x;
    _velocity.y += Physics2D.gravity.y * FloatingModifier * Time.deltaTime;
    
    if (Transform.position.y <= _groundHeight)
    {
      // Land snaps it back to the ground height and restarts the grounded wait.
      Land();
    }
  }
  
  protected void StartRicocheting()
  {
    _velocity.y += BurstVelocity.y;
    BurstVelocity.y = 0;
    
    // Subtracts 10 at a vertical speed of 0 or below, falling to 0 at 20 and above; for example vx
    // 3 and vy 10 give vx -2, which the scale turns into 2.4, and vy becomes 20.
    _velocity.x -= Mathf.Abs(Mathf.Lerp(10f, 0f, _velocity.y * 0.05f ));
    _velocity.Scale(new Vector3(-1.2f, 2.0f, 1));

    float velocityYSign = Mathf.Sign(_velocity.y);
    _velocity.y = velocityYSign * Mathf.Clamp(Mathf.Abs(_velocity.y), 15f, MaxRicochetSpeedY );

    _currentState = FlyRicochetState.Ricocheting;
    FlightSprite = "rico_fly_bouncy";

  }
  
  protected void Jump()
  {
    _velocity.x = 0;
    _velocity.y = 0;

    // Burst strength is JumpingPower times a random factor between 0.85 and 1.15.
    BurstVelocity.y = JumpingPower * Utility.RandomInRange(new Vector2(0.85f, 1.15f));
    _currentState = FlyRicochetState.Jumping;
  }
  
  protected void Land()
  {
    Transform.position = new Vector3
    (
      Transform.position.x,
      GameController.Instance.GroundLevel + GroundBoundOffset,
      Transform.position.z
    );
    _groundedTimer = Timer + GroundedTimeInSeconds;
    _currentState = FlyRicochetState.Grounded;
  }
  
  protected override float OnHurt(float damage, Vector2? hitLocation, Vector2? kickback, DamageType hitType)
  {
    if (( _currentState != FlyRicochetState.Ricocheting ) && ( damage >= DamageThreshold ))
    {
      StartRicocheting();
      // Kickback is zeroed only for the call to the base class, which therefore receives no
      // kickback for the hit that starts a ricochet.
      kickback = new Vector2(0,0);
    }
    else if (_currentState == FlyRicochetState.Ricocheting)
    {
      _velocity += new Vector3( BurstVelocity.x, BurstVelocity.y, 0);
      BurstVelocity = new Vector2(0,0);

      //Additional Velocity In X
      if ( damage >= DamageThreshold )
      {
        // A strong hit sends it to the right; both components are then clamped to at least 15, and
        // Mathf.Sign treats 0 as positive.
        _velocity.x = Mathf.Abs( _velocity.x );
      }

      float velocityXSign =  Mathf.Sign(_velocity.x) ;
      _velocity.x = velocityXSign * Mathf.Clamp( Mathf.Abs(_velocity.x), 15f, MaxRicochetSpeedX );


      //Additiona Vaelocity In Y
      float velocityYSign = Mathf.Sign(_velocity.y);
      _velocity.y = velocityYSign * Mathf.Clamp( Mathf.Abs(_velocity.y), 15f, MaxRicochetSpeedY );

    }

    return base.OnHurt(damage, hitLocation, kickback, hitType);
  }
  
}
