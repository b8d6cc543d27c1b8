/*
 * Moves a fly that first charges left at four times its speed for a set distance. It then travels
 * left along a triangle wave, pausing at each half-wave and trying to spawn two clones at every
 * other pause. OnSetup resets the shared timers. Each frame, OnAliveUpdate reads and advances
 * _moveTimer, _spawnTimer and _spawnCount to choose between charging, pausing and moving. Any
 * burst velocity is added on top in every branch.
 */
using System;
using UnityEngine;
using BriraVel;

public class FlyColonel : FlyBase {


	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
	
		public float WaveTime;
		public float WaveLength;
		public float WaveAmplitude;

		public float SpawnWait;
		public float MaxChargeDistance;

		public bool CanSpawnClones;
		public string ClonePrefab;
		public float CloneBurstVelocity;
	
	#endregion
	
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
	
		private float _chargeDistance;
		private float _moveTimer;
		private float _spawnTimer;
		private int _spawnCount;
	
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
	
		protected override void OnSetup () {
			// A random start in [0, WaveTime] puts each fly at its own point in the wave. MaxValue
			// keeps _spawnTimer out of the pause branch until the first half-wave boundary is
			// crossed.
			this._moveTimer = UnityEngine.Random.value*this.WaveTime;
			this._spawnTimer = float.MaxValue;
			this._spawnCount = 0;
			this._chargeDistance = 0;
		}
		protected override void OnAliveUpdate () {
			if (this.WaveTime == 0) {
				Debug.LogError("FlyColonel.WaveTime is zero, everything will shit itself :(");
				return;
			}
			
			Vector3 advancement = Vector3.zero;
			if (this._chargeDistance < this.MaxChargeDistance) {
				// _chargeDistance grows by the same amount the fly moves left, so the charge lasts
				// until that total reaches MaxChargeDistance.
				float chargeIncrement = -this.Velocity*4.0f*Time.deltaTime;
				advancement = Vector3.left*chargeIncrement;
				this._chargeDistance += chargeIncrement;
			}
			else {
				float halfTime = this.WaveTime*0.5f;
				float invTime = 1.0f/this.WaveTime;
			
				if (this._spawnTimer < this.SpawnWait) {
					// During a pause, _spawnCount catches up to the number of half-waves done.
					// E.g. with WaveTime 2 and _moveTimer just past 1, the floor is 1, so count 0
					// spawns clones and becomes 1; the pause past 2 raises it to 2 without
					// spawning.
					if (this._spawnCount < Mathf.FloorToInt(this._moveTimer/halfTime)) {
						if (this._spawnCount%2 == 0) {
							this.SpawnClones();
						}
						this._spawnCount++;
					}
				}
				else if (this._moveTimer > halfTime*(this._spawnCount + 1)) {
					this._spawnTimer = 0;
				}
				else {
					this._moveTimer += Time.deltaTime*this.VelocityModifier;
					float advX = Time.deltaTime*this.VelocityModifier;
					float speedX = advX*(this.WaveLength/this.WaveTime);
					// The y motion is the change in the triangle wave between last frame's timer
					// and this one, so the fly follows the wave's shape without tracking an
					// absolute height.
					float waveY = (this._moveTimer.TriangleWave(invTime) - (this._moveTimer - Time.deltaTime*this.VelocityModifier).TriangleWave(invTime))*this.WaveAmplitude;
					advancement = new Vector3(-speedX, waveY, 0);
				}
				this._spawnTimer += Time.deltaTime;
			}
			
			// The burst, which FlyBase decays every frame, moves the fly on top of its charge or wave.
			advancement += (Vector3)this.BurstVelocity*Time.deltaTime;
			this.Transform.position += advancement;
		}
		
		private void SpawnClones () {
			if (string.IsNullOrEmpty(this.ClonePrefab)) {
				Debug.LogWarning("FlyColonel.ClonePrefab not defined.");
				return;
			}
			this.SpawnClone(this.ClonePrefab, new Vector3(0, this.CloneBurstVelocity, 0));
			this.SpawnClone(this.ClonePrefab, new Vector3(0, -this.CloneBurstVelocity, 0));
		}
		private void SpawnClone (string prefab, Vector2 burstVelocity) {
			// Each clone gets this fly's difficulty and an extra vertical burst; SpawnClones gives
			// one an upward burst and the other a downward one.
			if (!this.CanSpawnClones || GameController.Instance.HasFinished) return;
			
			FlyBase fly = GameController.Instance.FlySpawner.Spawn(prefab, this.Transform.position);
			fly.Setup(this.DifficultyModifier);
			fly.BurstVelocity += burstVelocity;
		}
	
	#endregion
}
