/*
 * Runs a submarine enemy that carries one FlyMariner per anchor behind hatches, fires torpedo
 * flies on a timer and sinks as a corpse when killed. OnSetup places it, resets the hatches and
 * spawns the crew, hooking each mariner's death to MarinerKilled. OnAliveUpdate kills the
 * submarine once no mariners remain, toggles hatches on their own timers and re-pins live mariners
 * to their anchors. Hatches, _hatchTimers and _mariners share indices, so Hatches needs at least
 * as many entries as MarineFlyanchors. After death, OnDeadUpdate moves the corpse along a separate
 * unjittered position until it leaves the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using BriraVel;

public class FlyMarine : FlyBase {
	
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
	
		public List<Transform> MarineFlyanchors; // Anchors to spawn the mariners at
		public List<FlyMarineHatch> Hatches; // Hatches
		public float CorpseFallingSpeed = 5;
		public float CorpseNoiseAmount;
		public float HatchOpenMinInterval;
		public float HatchOpenMaxInterval;
		public float HatchClosedMinInterval;
        public float HatchClosedMaxInterval;
        
        public float TorpedoInterval;
        public Transform TorpedoOrigin;
	#endregion
	
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
	
		private float[]                _hatchTimers;
		private int                    _marinerCount;
		private List<FlyMariner>       _mariners;

        private float                   _torpedoTimer;
        
		private float                  _corpseSlowdownFactor2;
		private Vector3                _realPosition;
		
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		
        protected override void OnAwake()
        {
            // One toggle time per anchor, sized from the anchor list once at awake.
            _hatchTimers = new float[MarineFlyanchors.Count];
			base.OnAwake();
        }
		
        protected override void OnSetup () {
			var position = this.Transform.position;
			position = new Vector3(position.x, Utility.RandomInRange(new Vector2(-2f,5f)), position.z);
			this.Transform.position = position;
			
			
			for (int i = 0; i < Hatches.Count; i++) {
				var hatch = Hatches[i];
				hatch.enabled = true;
				hatch.Reinitialize();
			}
			
			for (int i = 0; i < _hatchTimers.Length; i++) {
				var hatchTimer = _hatchTimers[i];
				// Staggers the first openings: hatch i opens at most 0.4×(i+1) s after setup, e.g.
				// within 0.4, 0.8 and 1.2 s for three hatches.
				hatchTimer = Timer + (i+1)*Utility.RandomInRange(new Vector2(0f,0.4f));
                _hatchTimers[i] = hatchTimer; 
			}	

            _torpedoTimer = Timer + TorpedoInterval;
			
			_mariners = new List<FlyMariner> ();
			_marinerCount = 0;
			
            Health.Setup(500, FallDamageModifier, OnDeath, OnHurt, OnOverkill);
			
			
			for (int i = 0; i < this.MarineFlyanchors.Count; i++) {
				var anchorPoint = this.MarineFlyanchors[i];
				var marinerFly = (FlyMariner)GameController.Instance.FlySpawner.Spawn(
											"Enemies/FlyMariner",
											anchorPoint.position);
				// Anchors past the third all get the Shocked face, index 2.
				FlyMariner.MarinerFace marinerFace = (FlyMariner.MarinerFace)(i > 2 ? 2 : i);
				marinerFly.SetFace(marinerFace);
				// Mariners start unhittable until OpenHatch enables their colliders.
				marinerFly.Collider.enabled = false;
				marinerFly.SetDeathDelegate(this.MarinerKilled);
				marinerFly.SetAnchorPoint(anchorPoint);
				this._mariners.Add(marinerFly);
				this._marinerCount ++;
			}
			
			base.OnSetup();
		}
		
		protected void MarinerKilled () {
			this._marinerCount --;
		}
		
		protected override void OnAliveUpdate () {
            
			// Losing the whole crew kills the submarine, whatever its own health.
			if (this._marinerCount <= 0) {
                this.Health.Kill();
			}

            // Torpedo logic
            if(Timer >= _torpedoTimer)
            {
                ShootTorpedo();
            }

			// Hatch logic
			for (int i = 0; i < this._hatchTimers.Length; i++) {
				var hatchTimer = this._hatchTimers[i];
				// A due timer flips the hatch, and OpenHatch or CloseHatch then sets the next flip
				// time.
				if (Timer >= hatchTimer) {
					if (this.Hatches[i].Opened) {
						this.CloseHatch(i);
					}
					else {
						this.OpenHatch(i);
					}
				}
			}
			
			base.OnAliveUpdate();
			
			// Live mariners are re-pinned every frame, since their own alive update leaves them
			// where they are.
			for (int i = 0; i < this._mariners.Count; i++) {
				var marinerFly = this._mariners[i];
				if (marinerFly.Health.IsAlive) {
					marinerFly.RepositionOnAnchor();
				}
			}
		}
		
		protected override void OnDeadUpdate () {			
			// A corpse that is no longer visible goes straight back to the pool.
			if (!this._renderer.isVisible) {
				PoolingSystem.Release(this.gameObject);
				return;
			}
			
			if (this.IsGrounded) {
				// On the ground, the corpse rides along with the foreground and stays at ground
				// level.
				Vector3 groundPosition = this._realPosition;
				groundPosition.x += GameController.Instance.ForegroundVelocity*Time.deltaTime;
				groundPosition.y = GameController.Instance.GroundLevel;
				this._realPosition = groundPosition;
				this._velocity.y = 0.0f;
			}
			else {
				this._velocity.y = -this.CorpseFallingSpeed;
				if (!LeanTween.isTweening(this.gameObject)) {
					// The tilt tween starts only when none is running, so it isn't restarted each
					// frame.
					LeanTween.rotateZ(this.gameObject, 45.0f, 0.4f);
				}
			}
			
			float slowdown = 1.0f;
			if (this.IsGrounded) {
				// _corpseSlowdownFactor2 starts at Velocity×0.25 and climbs toward 0 by deltaTime
				// each grounded frame. E.g. Velocity -8 gives -2, so slowdown eases from 2 to 0
				// over 2 s and the corpse's own slide stops.
				if (this._corpseSlowdownFactor2 < 0) {
					this._corpseSlowdownFactor2 = Mathf.Min(this._corpseSlowdownFactor2 + Time.deltaTime, 0.0f);
				}
				slowdown = -this._corpseSlowdownFactor2;
			}
			
			// Random jitter up to CorpseNoiseAmount goes only into the shown position while
			// falling; _realPosition advances without it, so the shake doesn't build up.
			Vector3 position = this.IsGrounded ?
							this._realPosition + this._velocity*slowdown*Time.deltaTime :
							this._realPosition + this._velocity*slowdown*Time.deltaTime +
								new Vector3(Utility.RandomInRange(new Vector2(0f,CorpseNoiseAmount)), 
											Utility.RandomInRange(new Vector2(0f,CorpseNoiseAmount)));
			this.Transform.position = position;
			this._realPosition += this._velocity*slowdown*Time.deltaTime;
		}
		
        protected void ShootTorpedo()
        {
			var torpedoFlyObj = GameController.Instance.FlySpawner.Spawn(
											"Enemies/FlySpeeder",
											this.TorpedoOrigin.position
										);
			
			// Sorting order 1 for the body and 2 for the wings draws the wings above the body.
			torpedoFlyObj.GetComponent<tk2dSprite>().SortingOrder = 1;
			foreach (var wing in torpedoFlyObj.Wings) {
				wing.GetComponent<tk2dSprite>().SortingOrder = 2;
			}
			
            _torpedoTimer = Timer + TorpedoInterval;
        }
		
		protected void OpenHatch (int hatchIndex) {
			this._hatchTimers[hatchIndex] = Timer + Utility.RandomInRange(new Vector2(HatchOpenMinInterval, HatchOpenMaxInterval));
			this.Hatches[hatchIndex].Opened = true;
			// The mariner behind a hatch can be hit only while the hatch is flagged open; the flag
			// flips at once even though the hatch animates afterward.
			this._mariners[hatchIndex].Collider.enabled = true;
		}
		
		protected void CloseHatch (int hatchIndex) {
			this._hatchTimers[hatchIndex] = Timer + Utility.RandomInRange(new Vector2(HatchClosedMinInterval, HatchClosedMaxInterval));
			this.Hatches[hatchIndex].Opened = false;
			this._mariners[hatchIndex].Collider.enabled = false;
		}
		
		// A submarine that gets through to the player takes its crew along.
		protected override void OnPlayerHit (PlayerCore player) {
			for (int i = 0; i < this._mariners.Count; i++) {
				PoolingSystem.Release(this._mariners[i].gameObject);
			}
			base.OnPlayerHit(player);
		}
		
		protected override void OnDeath () {
			
			for (int i = 0; i < this._mariners.Count; i++) {
				var mariner = this._mariners[i];
				mariner.Health.Kill(true);
			}
			for (int i = 0; i < this.Hatches.Count; i++) {
				var hatch = this.Hatches[i];
				// Disabled hatch components no longer receive Update, so they stay as they are.
				hatch.enabled = false;
			}
			
			// Seeds the corpse path and slide factor that OnDeadUpdate reads.
			this._realPosition = this.Transform.position;
			this._corpseSlowdownFactor2 = this.Velocity*0.25f;
			base.OnDeath();
		}
	#endregion
}
