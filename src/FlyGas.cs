/*
 * Moves a fly in a straight line with a randomised speed and vertical drift. The drift stops once
 * the fly strays VerticalScale from the spawner's height. The fly releases pooled gas clouds at
 * irregular intervals and on overkill. OnSetup fixes the velocity and resets the gas timer;
 * OnAliveUpdate clamps the drift, runs UpdateGas, then translates by the velocity scaled by
 * difficulty.
 */
using System;
using UnityEngine;
using BriraVel;

public class FlyGas : FlyBase {
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
	
		public float VelocityVariance;
		public float AngelVariance;
		
		public float GasInterval;
		public float GasIntervalVariance;
		public Vector3 GasOffset = Vector3.zero;
		
	#endregion
	
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
		private float _gasTimer;
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		protected override void OnSetup () {
			// Extra speed falls in [VelocityVariance, 3×VelocityVariance] and vertical drift in
			// ±AngelVariance/2; e.g. VelocityVariance 1 adds between 1 and 3.
			float velocityModifier = this.VelocityVariance + UnityEngine.Random.value*this.VelocityVariance*2.0f;
			float angleModifier = (0.5f - UnityEngine.Random.value)*this.AngelVariance;				
			this._velocity = new Vector3(this.Velocity + velocityModifier, angleModifier, 0);
			this.FaceToVelocity();
			
			this._gasTimer = 0.0f;
		}
		
		protected override void OnAliveUpdate () {
			if (this._velocity.y != 0) {
				FlySpawner flySpawner = GameController.Instance.FlySpawner;
				if (Mathf.Abs(this.Transform.position.y - flySpawner.Transform.position.y) >= flySpawner.VerticalScale) {
					this._velocity.y = 0.0f;
					this.FaceToVelocity();
				}
			}
			
			this.UpdateGas();
			this.Transform.Translate(this._velocity*this.DifficultyModifier*Time.deltaTime, Space.World);
		}
		
		protected override void OnDeadUpdate () {
			base.OnDeadUpdate();
		}
		
		protected override void OnOverkill () {
			PoolingSystem.Instance.Get("FX/GasFlyCloud", this.Transform.position, Utility.RandomRotation());
			
			base.OnOverkill();
		}
		
		private void UpdateGas () {
			if (this._gasTimer > this.GasInterval) {
				// Subtracting the interval plus a random term in ±GasIntervalVariance carries the
				// remainder forward. With GasInterval 2 and a variance of 0.5, the next cloud
				// comes 1.5 to 2.5 s later.
				this._gasTimer -= this.GasInterval + 
									this.GasIntervalVariance - 
									UnityEngine.Random.value*this.GasIntervalVariance*2.0f;
				Vector3 position = this.Transform.position + this.GasOffset;
				PoolingSystem.Instance.Get("FX/GasFlyCloud", position, Utility.RandomRotation());
			}
			this._gasTimer += Time.deltaTime;
		}
	#endregion
}
