/*
 * Tweens a fly with an ease-out cubic move to a random point in IdleAreaBounds, then keeps it
 * hovering there with noise. While the tween exists, OnAliveUpdate leaves the position to it; when
 * the tween completes or the fly dies, StopTween cancels and clears it.
 */
using UnityEngine;
using BriraVel;

public class FlySiren : FlyBase
{
  public Bounds IdleAreaBounds;
	public float ArrivalTime;
	public Transform Instrument;
  
  Vector3 _targetPosition;
  LTDescr _tween;
  float _idleTime;
  
  public bool DEBUGMovement;
  
  protected override void OnSetup()
  {
    _targetPosition = Utility.RandomVectorInBounds(IdleAreaBounds);
    _tween = LeanTween.move(gameObject, _targetPosition, ArrivalTime).setEase(LeanTweenType.easeOutCubic).setOnComplete(StartIdle);
  }
  
  protected override void OnAliveUpdate()
  {
    // ARRIVED AT IDLE POSITION
    if (_tween != null) return;
    
    // IDLING FLOAT
    float floatingMod = Mathf.Min(0.5f, _idleTime) * 5f;
    // Hover amplitude grows from 0 to 2.5 over the first half second of idling, where min(0.5, t)
    // × 5 caps it.
    Transform.position = _targetPosition + NoiseVector(floatingMod, floatingMod, 0.5f);
    _idleTime += Time.deltaTime;
  }

  protected override void OnDeath()
  {
    StopTween();
    base.OnDeath();
  }
  
  void StartIdle()
  {
    StopTween();
    _idleTime = 0f;
  }
  
  void StopTween()
  {
    if (_tween != null)
    {
      _tween.cancel();
      _tween = null;
    }
  }
  
  protected override void OnDrawGizmos()
  {
    base.OnDrawGizmos();
    
    if (DEBUGMovement)
    {
      Gizmos.color = Color.green;
      Gizmos.DrawWireCube(IdleAreaBounds.center, IdleAreaBounds.extents * 2);
    }
  }

}
