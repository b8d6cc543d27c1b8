/*
 * Moves a fly along the combined paths of its AIAdvancer and AIWanderer components. It spawns
 * SpawnPrefab flies nearby on a difficulty-scaled timer. On overkill it releases itself and throws
 * out Data.SpawnCount flies with bursts and splats. OnSetup starts the advancer at -Velocity;
 * OnAliveUpdate positions the fly and drains _spawnTimer, which is held at zero during defeat.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AIAdvancer))]
[RequireComponent(typeof(AIWanderer))]
public class FlyMessy : FlyBase {
	
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
	
		public string SpawnPrefab = string.Empty; 
	
		public float SpawnArea = 2.0f;
		public float SpawnBurstVelocity = 10.0f;
		
	#endregion
	
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
		
		private AIAdvancer _advancer;
		private AIWanderer _wanderer;
		
		private float _spawnTimer;
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		protected override void OnAwake () {
			this._wanderer = this.GetComponent<AIWanderer>();
			this._advancer = this.GetComponent<AIAdvancer>();
			// Fills the pool with 40 FlyParasite objects ahead of use.
			PoolingSystem.Instance.Prepare("Enemies/FlyParasite", 40);
		}
		protected override void OnSetup () {
			this._spawnTimer = 0.0f;
			this._advancer.Setup(-Velocity);
		}
		protected override void OnAliveUpdate () {
			this.Transform.position = this._advancer.AdvancePosition + this._wanderer.WanderPosition;
			
			if (GameController.Instance.GameState != GameController.State.DEFEAT){
				// The first spawn waits a full SpawnRate, and later ones come every
				// SpawnRate/(2×difficulty). E.g. SpawnRate 4 and difficulty 1 give a spawn at 4 s,
				// then one every 2 s.
				while (this._spawnTimer >= Data.SpawnRate) {
					this._spawnTimer -= Data.SpawnRate/(DifficultyModifier > 0 ? DifficultyModifier*2 : 1);
					this.Spawn();
				}
				
				this._spawnTimer += Time.deltaTime;
			}
			else {
				this._spawnTimer = 0.0f;
			}
		}
		
		protected override void OnOverkill () {
			PoolingSystem.Release(this.gameObject);
            SpawnPieces(true);
			
			this.SpawnRelativeEffect(SplatEffect, null, 1);
			
			for (int i = 0; i < this.Data.SpawnCount; i++) {
				this.Spawn(true, true);
			}
		}
		
		private void Spawn (bool doBurst = false, bool doSplat = false) {
			// Picks a random point within SpawnArea of the centre, flattened onto the play plane.
			var offset = UnityEngine.Random.insideUnitSphere*this.SpawnArea;
			offset.z = 0;
			
			if (doSplat) {
				var splatPosition = Transform.position + offset*(doBurst ? 1.5f : 1.0f);
				this.SpawnRelativeEffect(SplatEffect, splatPosition, 1);
			}
			
			Vector3 position = this.Transform.position + offset;
            var fly = GameController.Instance.FlySpawner.Spawn(SpawnPrefab, position);
			if (doBurst) {
				// The burst points outward from the centre and grows with the offset's distance.
				fly.BurstVelocity = offset*SpawnBurstVelocity;
			}
		}
	#endregion
}
