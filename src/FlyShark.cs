/*
 * Floats a fly forward with noise for DelayBeforeDash seconds, then picks a random bee from the
 * player's list and dashes at it. During the dash its direction turns toward the bee by at most
 * 0.015 radians per frame. Its speed follows DashspeedFalloff over FalloffSeconds, times a fixed
 * multiplier of 6.
 */
using UnityEngine;
using System.Collections.Generic;
using BriraVel;

public class FlyShark : FlyBase {

	public float DelayBeforeDash = 2.30f; //2.3 seconds delay before attack.
	public AnimationCurve DashspeedFalloff;
	public float FalloffSeconds;

	List<BeeBase> _bees;

	private float _waitTimer;
	private float _dashTimer;
    
	private bool _targetAcquired;
	private Transform _targetBeeTransform;

	private float _baseTempVelocity;
	private float _dashSpeedMultiplier = 6.00f;

	protected override void OnAliveUpdate()
	{
        
		if (_targetAcquired)
		{

			TargetAcquiredUpdate();
		}
		else
		{
			LookingForTargetUpdate();
		}
        
		base.OnAliveUpdate();
        
	}

	private void TargetAcquiredUpdate()
	{
		//Dash the shark towards the target a bit, diving position.
		Vector3 normalisedVelocity = _velocity.normalized;
		Vector3 interpolatedVelocity = Vector3.RotateTowards(normalisedVelocity, (_targetBeeTransform.position - transform.position).normalized, 0.015f, 1.0f); 

		// VelocityWrapper is negative when its modifiers are positive, so negating the direction
		// makes the fly travel along it.
		_velocity = -interpolatedVelocity * VelocityWrapper * DashspeedFalloff.Evaluate((Timer - _dashTimer) / FalloffSeconds) * _dashSpeedMultiplier;
		Transform.LookAt2D(Transform.position - _velocity);

	}

	private void LookingForTargetUpdate()
	{
		//Spooky float straight forward.
		_velocity = (Vector3.right * VelocityWrapper) * 0.5f;	
		_velocity = _velocity + NoiseVector(0.0f, 5.0f, 1.0f);
		
		if (_waitTimer < Timer)
		{
			AcquireTarget();
		}
	}

	protected void AcquireTarget()
	{
		_targetBeeTransform = _bees.GetRandom().transform;
		// Records the dash start so the falloff curve is sampled from 0.
		_dashTimer = Timer;
		_velocity = ( Vector3.right * VelocityWrapper ) * 0.5f;

		ParticleSystemManager.Emit("FlyHurt", Transform.position, 15);
        
		_targetAcquired = true;
	}
    
	protected override void OnSetup()
	{
        
		_baseTempVelocity = 3.00f;
		_velocity = Vector3.right * VelocityWrapper;
        
		BurstVelocity.x = Utility.RandomInRange(new Vector2(-16, -14) );
        
		Health.Setup(50, 0.01f, OnDeath, OnHurt, OnOverkill);
        
		_bees = GameController.Instance.Player.Bees;
        
		_targetAcquired = false;
        
		_waitTimer = Timer + DelayBeforeDash;
        
		}

		protected float VelocityWrapper
	{
		get
		{
			// With both modifiers at 1 this is -3, so the floating speed of half of it is 1.5 to
			// the left.
			return -_baseTempVelocity * VelocityModifier * Profile.AspectRatioFactor;
		}
	}
}
