/*
 * Defines a crew fly that shows a chosen face sprite, adds a damage face while hurt and reports
 * its death to one registered callback. Its owner sets the face, anchor and callback after
 * spawning and calls RepositionOnAnchor each frame. Its own alive update only switches the damage
 * face and doesn't call the base update.
 */
using UnityEngine;

public class FlyMariner : FlyBase {
		
	public enum MarinerFace {
		Angry,
		Nauseous,
		Shocked
	}
	public delegate void OnDeathDelegate();
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
	
		public CircleCollider2D Collider;
		public tk2dSprite FaceSprite;
		public GameObject DamageFaceObject;
	#endregion
		
	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
		
		private Transform _anchorPoint;
		private OnDeathDelegate _deathCallback;
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		protected override void OnAwake () {
			// Looks up the collider on this object, replacing any value set in the inspector.
			this.Collider = this.GetComponent<CircleCollider2D>();
			base.OnAwake();
		}
		
		protected override void OnSetup () {
			this.DamageFaceObject.SetActive(false);
            // Health of 50, wired to this class's death, hurt and overkill handlers.
            Health.Setup(50, FallDamageModifier, OnDeath, OnHurt, OnOverkill);
			base.OnSetup();

		}
		public void SetFace (MarinerFace face) {
			switch (face) {
				case MarinerFace.Angry:
					this.FaceSprite.SetSprite("fly_marine_face_1");
					break;
				case MarinerFace.Nauseous:
					this.FaceSprite.SetSprite("fly_marine_face_2");
					break;
				case MarinerFace.Shocked:
					this.FaceSprite.SetSprite("fly_marine_face_3");
					break;
			}
		}
		protected override void OnAliveUpdate () {
			if (this.IsHurt) {
				// SetActive is called only when the hurt state and the face's visibility disagree.
				if (!this.DamageFaceObject.activeSelf) {
					this.DamageFaceObject.SetActive(true);
				}
			}
			else if (this.DamageFaceObject.activeSelf) {
				this.DamageFaceObject.SetActive(false);
			}
		}
		
		public void RepositionOnAnchor () {
			// With no anchor set, the mariner stays where it is.
			if (this._anchorPoint != null) {
				this.Transform.position = this._anchorPoint.position;
			}
		}
		public void SetAnchorPoint (Transform anchorPoint) {
			this._anchorPoint = anchorPoint;
		}
		
		public void SetDeathDelegate (OnDeathDelegate onDeathCallback) {
			// Holds a single callback; a later call replaces it.
			this._deathCallback = onDeathCallback;
		}
		
		protected override void OnDeath () {
			// The callback runs before the base death handling; FlyMarine uses it to count its
			// remaining crew.
			_deathCallback();
			base.OnDeath();
		}
	#endregion
}
