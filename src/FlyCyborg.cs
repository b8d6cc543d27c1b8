/*
 * Moves a fly that, every BlinkInterval seconds, jumps BlinkDistance to the left and to a random
 * spawn height, then runs the base alive update.
 */
using UnityEngine;

public class FlyCyborg : FlyBase {
	
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
		public float BlinkInterval = 1.5f;
		public float BlinkDistance = 12.0f;
	#endregion
	
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
		private float _blinkTimer  = 0.0f;
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		protected override void OnSetup () {
			this._blinkTimer = 0.0f;
		}
		
		protected override void OnAliveUpdate () {
	        if (this._blinkTimer > this.BlinkInterval)
	        {
	            // Subtracting the interval instead of zeroing the timer keeps the leftover time,
	            // so blinks stay on a steady BlinkInterval cadence.
	            this._blinkTimer -= this.BlinkInterval;
	            Vector3 position = this.Transform.position;
	            position.x -= this.BlinkDistance;
	            position.y = GameController.Instance.FlySpawner.RandomSpawnY(0.0f);
	            this.Transform.position = position;
	        }
	        this._blinkTimer += Time.deltaTime;
			
			base.OnAliveUpdate();
		}
	#endregion
}
