/*
 * Moves a fly along a fixed path made of two parts. One is a straight drift from its setup
 * position at Velocity times difficulty; the other is an elliptical loop whose direction and size
 * are randomised per fly. Each update recomputes the position from Timer and stores the frame's
 * displacement as _velocity for facing. OnDeath turns that displacement into a per-second speed.
 */
using System;
using UnityEngine;

public class FlyMad : FlyBase {
	
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
	
		public float CycleVelocity = 1.0f;
		public Vector2 CycleRadius = new Vector2(3.2f, 2.5f);
		public float RadiusVariance = 0.3f;
		
	#endregion
	
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
		
		private Vector3 _intialPosition;
		private Vector3 _lastPosition;
		
		private float _velocityModifier = 1.0f;
		private float _radiusModifier = 1.0f;
		
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		protected override void OnSetup () {
			this._intialPosition = this.Transform.position;
			this._lastPosition = this._intialPosition;
			// The loop direction is picked at random, and the radius is scaled by a factor in
			// [1-RadiusVariance, 1+RadiusVariance].
			this._velocityModifier = (UnityEngine.Random.value > 0.5f) ? 1.0f : -1.0f;
			this._radiusModifier = (1 - this.RadiusVariance) + UnityEngine.Random.value*this.RadiusVariance*2;
			
			this.UpdatePosition();
		}
		protected override void OnAliveUpdate () {
			// While paused the update is skipped, so _velocity and the facing keep their last
			// moving values.
			if (Time.timeScale == 0) return;
			this.UpdatePosition();
		}
		protected override void OnDeath () {
			// Turns per-frame displacement into a speed; e.g. 0.1 units over a 0.02 s frame gives
			// 0.1/(0.021×1.5) ≈ 3.2. The 0.001 avoids a division by zero on a zero-length frame.
			this._velocity /= (0.001f + Time.deltaTime)*1.5f;
			
			base.OnDeath();
		}
		
		private void UpdatePosition () {
			Vector3 position = this._intialPosition + new Vector3(this.Timer*this.Velocity*this.DifficultyModifier, 0, 0);
			if (this.CycleVelocity > 0) {
				// One loop takes 2/CycleVelocity seconds; at Timer 0 the offset points straight up
				// by the y radius.
				float cycleTime = this.Timer*Mathf.PI*this.CycleVelocity*this._velocityModifier;
				position += new Vector3(Mathf.Sin(cycleTime)*this.CycleRadius.x*this._radiusModifier,
										Mathf.Cos(cycleTime)*this.CycleRadius.y*this._radiusModifier,
										0);
			}
			
			this.Transform.position = position;
			this._velocity = this.Transform.position - this._lastPosition;
			this._lastPosition = this.Transform.position;
			
			this.FaceToVelocity();
		}
	#endregion
}
