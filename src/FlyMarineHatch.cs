/*
 * Animates a hatch between closed and open by rotating it about its up axis at OpeningSpeed
 * degrees per second. It swaps the open and closed visuals at the ends of the swing. Owners set
 * Opened, and Update moves the Closed, Opening, Opened and Closing states toward it. Reinitialize
 * puts everything back to closed and also runs on Awake.
 */
using UnityEngine;

public class FlyMarineHatch : MonoBehaviour {
	private enum HatchState {
		Opened,
		Opening,
		Closing,
		Closed
	};
	
	// COMPONENTS
	//============================================================================================================
	
	#region CONFIGURATION
		public GameObject HatchOpen;
		public GameObject HatchClosed;
		public float OpeningSpeed = 0.0f;
		public bool Opened = false;
	#endregion

	
	
		
	
	// MEMBERS
	//============================================================================================================
	
	#region MEMBERS
		
		bool _oldOpened = false;
		HatchState _currentState;
		
	#endregion
	
	
	
	
	// EVENTS
	//============================================================================================================
	
	#region EVENTS
		public void Reinitialize () {
			this._currentState = HatchState.Closed;
			this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
			this.HatchOpen.SetActive(false);
			this.HatchClosed.SetActive(true);
			this.Opened = false;
			this._oldOpened = false;
		}
		void Awake () {
			this.Reinitialize();
		}
		
		void Update () {
			// Runs while Opened differs from the last completed state or a swing is under way;
			// _oldOpened updates only when a swing ends, so a swing finishes before it turns back.
			if (this._oldOpened != this.Opened || this._currentState == HatchState.Opening || this._currentState == HatchState.Closing){
				switch( this._currentState )
				{
					case HatchState.Opened:
						if (!this.Opened) {
						    this._currentState = HatchState.Closing;
						    // Closing shows the closed visual as soon as the swing starts, while
						    // opening shows the open one only once the hatch reaches 90 degrees.
						    this.HatchOpen.SetActive(false);
						    this.HatchClosed.SetActive(true);
					    }
						break;
					case HatchState.Closed:
						if (this.Opened) {
							// Rotation starts in the Opening branch on the next frame.
							this._currentState = HatchState.Opening;
						}
						break;	
					case HatchState.Closing:
						this.transform.Rotate(Vector3.up, -this.OpeningSpeed*Time.deltaTime);
						// Euler angles wrap, so stepping below 0 reads near 360. E.g. a step from
						// 2 to -3 degrees reads 357, which passes the 270 test and snaps to 0.
						if (this.transform.rotation.eulerAngles.y <= 0.0f || this.transform.rotation.eulerAngles.y >= (360.0f - 90.0f)) {
							this.transform.rotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
							this._currentState = HatchState.Closed;
							this._oldOpened = false;
						}
						break;
					case HatchState.Opening:
						this.transform.Rotate(Vector3.up, this.OpeningSpeed*Time.deltaTime);
						if (this.transform.rotation.eulerAngles.y >= 90.0f) {
							this.HatchOpen.SetActive(true);
						    this.HatchClosed.SetActive(false);
							// Snapping to exactly 90 removes any overshoot from the last step.
							this.transform.rotation = Quaternion.Euler(0.0f, 90.0f, 0.0f);
							this._currentState = HatchState.Opened;
							this._oldOpened = true;
						}
						break;
				}
			}
		}
	#endregion
}
