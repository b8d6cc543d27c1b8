/*
 * Drives a fly that alternates between diving at a set height above the ground level, with its
 * collider off, and jumping upward under gravity, when it can be hit and fires projectiles while
 * falling. OnAliveUpdate dispatches on _currentState to DivingUpdate or JumpingUpdate. A dive ends
 * after DivingTimeInSeconds with StartJumping, and a jump ends with StartDiving once the fly is at
 * or below _groundHeight. StartFalling schedules the first shot when vertical velocity stops being
 * positive, and OnHurt can knock the fly down, stopping its horizontal motion and shooting for the
 * rest of that jump.
 */
using UnityEngine;
using BriraVel;

[RequireComponent(typeof(CircleCollider2D))]
public class FlyDiver : FlyBase {

    // COMPONENTS
    //============================================================================================================
    
    #region CONFIGURATION
        public float DivingDepthOffset;
        public float MinJumpVelocity;
        public float MaxJumpVelocity;
        public float HorizontalJumpVelocityModifier;
        public float DamageThreshold;
        public float DivingTimeInSeconds;

        public Transform ProjectileOriginTransform;
        public float MinShotDelayInSeconds;
        public float MaxShotDelayInSeconds;
        public int ShotsToShoot;
    #endregion

    
    
        
    
    // MEMBERS
    //============================================================================================================
    
    #region MEMBERS
        
        private  float           _groundHeight;
        
        /// <summary>
        /// _falling, _knockedDown, _shotsFired and _allShotsFired are per-jump flags reset by
        /// StartJumping; _diveTimer and _shootingTimer hold absolute times on the Timer clock.
        /// </summary>
        private  FlyDiverState   _currentState;
        private  CircleCollider2D _circleCollider;
        private  bool            _allShotsFired;
        private  int             _shotsFired;
        private  bool            _falling;
        private  bool            _knockedDown;
        private  Vector2         _velocityModifier;
        private  float           _diveTimer = 0.0f;
        private  float           _shootingTimer = 0.0f;
        enum FlyDiverState
        {
            Diving, Jumping
        }

    #endregion
    
    
    
    
    // EVENTS
    //============================================================================================================
    
    #region EVENTS
        protected override void OnAwake()
        {
            _circleCollider = GetComponent<CircleCollider2D>();
        }

        protected override void OnSetup () {
            // Every dive and landing uses this height, computed once per setup from the ground
            // level plus DivingDepthOffset.
            _groundHeight = GameController.Instance.GroundLevel + DivingDepthOffset;
            Vector3 aux = this.Transform.position;
            aux.y = _groundHeight;
            this.Transform.position = aux;
            
            StartDiving();
            Health.Setup(500, 0.01f, OnDeath, OnHurt, OnOverkill);
        }
        
        
		protected override void OnAliveUpdate () {
            
            switch (_currentState)
            {
                case FlyDiverState.Diving:
                    DivingUpdate();
                    break;

                case FlyDiverState.Jumping:
                    JumpingUpdate();
                    break;
            }

            // LookAt2D is aimed at a point opposite the combined velocity and burst.
            Transform.LookAt2D(Transform.position - (_velocity + (Vector3)BurstVelocity));
            base.OnAliveUpdate();
		}

        protected override float OnHurt(float damage, Vector2? hitLocation = null, Vector2? kickback = null, DamageType hitType = DamageType.NORMAL)
        {
             // Only a hit at or above DamageThreshold knocks the fly down, at most once per jump;
             // it stops its motion, and its kickback is at least 3 units left and 10 down.
             if(damage >= DamageThreshold && !_knockedDown)
             {
                 if (kickback.HasValue)
                     kickback = new Vector2(Mathf.Min(kickback.Value.x,-3), -10);
                 else
                     kickback = new Vector2(-3, -10);
                 // Zeroing the x modifier keeps JumpingUpdate's horizontal velocity at zero until
                 // the next StartJumping, while gravity still acts on y. The zeroed y velocity
                 // also makes the next update start the fall if the fly was still rising.
                 _velocity = Vector3.zero;
                 _velocityModifier.x = 0;
                 _knockedDown = true;
             }else{
                 // Hits below the threshold, or any hit after a knockdown, still deal damage but
                 // push nothing.
                 kickback = new Vector2(0,0);
             }
             
             return base.OnHurt(damage, hitLocation, kickback, hitType);
        }

        protected void StartDiving()
        {
            _diveTimer = Timer + DivingTimeInSeconds;
            // With the collider off the diving fly can't be hit. The y velocity is cleared and the
            // height snapped to _groundHeight, so each dive starts level.
            _circleCollider.enabled = false;
            _currentState = FlyDiverState.Diving;
            _velocity.x = 0;
            _velocity.y = 0;
            var position = this.Transform.position;
            position.y = _groundHeight;
            this.Transform.position = position;
        }

        protected void StartJumping()
        {
            _circleCollider.enabled = true;
            _falling        = false;
            _allShotsFired  = false;
            _knockedDown    = false;
            _shotsFired     = 0;
            _currentState   = FlyDiverState.Jumping;
            // Jump speed is picked at random within the MinJumpVelocity to MaxJumpVelocity range.
            _velocity.y     = Utility.RandomInRange(new Vector2(MinJumpVelocity, MaxJumpVelocity));
            _velocityModifier = new Vector2(HorizontalJumpVelocityModifier, 1);
            var position = this.Transform.position;
            // Starting one unit above _groundHeight keeps the landing test in JumpingUpdate from
            // ending the jump on its first update.
            position.Set(this.Transform.position.x, _groundHeight + 1, this.Transform.position.z);
            this.Transform.position = position;
        }

        protected void DivingUpdate()
        {
            _velocity.x = (Vector3.right * -Velocity).x ;
            _velocity.y = 0;

            if (Timer >= _diveTimer)
            {
                StartJumping();
            }
        }

        protected void JumpingUpdate()
        {
            _velocity.x =  (Vector3.right * _velocityModifier.x * Velocity).x;
            _velocity.y += Physics2D.gravity.y * Time.deltaTime; 

            // The first update with non-positive vertical velocity is the apex; _falling keeps
            // StartFalling from running again in the same jump.
            if (_velocity.y <= 0 && _falling == false)
            {
                StartFalling();
            }

            // test for shots finished
            if (_shotsFired >= ShotsToShoot)
                _allShotsFired = true;

            // shooting update
            if (_falling && _knockedDown == false && _allShotsFired == false && Timer >= _shootingTimer)
            {
                // At most one shot fires per update, only after the random first delay, and none
                // once the fly is knocked down.
                ShootProjectile();
            }
            
            // test for landing
            if (Transform.position.y <= _groundHeight)
            {   
                StartDiving();
            }
        }

        protected void StartFalling()
        {   
            _falling = true;
            // The first shot comes between MinShotDelayInSeconds and MaxShotDelayInSeconds after
            // the apex.
            _shootingTimer = Timer + Utility.RandomInRange(new Vector2(MinShotDelayInSeconds, MaxShotDelayInSeconds));
        }

        protected void ShootProjectile()
        {
            var projectile = PoolingSystem.Instance.Get<ProjectileFlyDiver>("Enemies/Projectiles/FlyDiverProjectile");
            // Fires left with a random vertical slope between -0.2 and 0.2.
            projectile.Setup(new Vector3(-1, Utility.RandomInRange(new Vector2(-0.2f, 0.2f)), 0));
            projectile.Transform.position = ProjectileOriginTransform.position;
            _shotsFired++;
            // Adding 0.2 to the scheduled time rather than to Timer keeps shots 0.2 s apart. E.g.
            // with ShotsToShoot 3 and a first shot at 5.0, the others fall due at 5.2 and 5.4, and
            // the next update sets _allShotsFired.
            _shootingTimer = _shootingTimer + 0.2f; 
        }   
    #endregion



}
