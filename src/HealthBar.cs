using UnityEngine;

/// UI element that shows a health bar linked to a health component.
public class HealthBar : MonoBehaviour 
{
	public tk2dSprite ForegroundSprite;
	
	private Transform _transform;
	private tk2dSprite _backgroundSprite;
	private Health _health;
	
	private Transform _parentTransform;
	private bool _followParent;
	private Vector3 _offset;
	private float _fadeTime;
	private float _criticalTreshold;
	
	/// Setup the bar with a GameObject first. This gameObject is used to link health.
	/// parent := GameObject parent
	/// offset := Optional parameter, that makes the HealthBar follow the parent.
	/// foregroundSprite := Optional parameter, that sets a different sprite for the bar.
	/// fadeTime := Optional parameter, after such amount of seconds, the bar will be faded. Works in conjunction with a Health component!
	/// 			Passing a Zero or negative number will disable this.
	/// crticalTreshold := Optional parameter, used with fadeTime. If fadeTime is used and the Health component shows a factor that is
	/// 			less than or equal treshold, the bar will start blinking, instead of fading out
	public void Setup(GameObject parent, Vector3? offset, string foregroundSprite = "", float fadeTime = 0, float criticalTreshold = 0) 
	{
		// Setup must run before the first LateUpdate, because the cached references are read
		// there.
		_transform = GetComponent<Transform>();
		_backgroundSprite = GetComponent<tk2dSprite>();
		_health = parent.GetComponent<Health>();
		_parentTransform = parent.GetComponent<Transform>();
		// Passing any offset, even zero, makes the bar follow the parent.
		_followParent = offset != null;
		_offset = offset != null ? offset.Value : Vector3.zero;
		_fadeTime = fadeTime;
		_criticalTreshold = criticalTreshold;
		
		if(!string.IsNullOrEmpty(foregroundSprite)) {
			ForegroundSprite.SetSprite(foregroundSprite);			
		}
	}
	
	private void LateUpdate()
	{
		if(_followParent) {
			Vector3 pos = _parentTransform.position + _offset;
			_transform.position = pos;	
		}
		
		float alpha = 0.0f;
		
		// The bar is invisible at full health, at zero health, and while the Health component is
		// inactive.
		if(_health != null && _health.isActiveAndEnabled && _health.Factor < 1.0f && _health.Factor > 0.0f) {
			ForegroundSprite.scale = new Vector3(_health.Factor, 1, 1);
			
			alpha = 1.0f;
			
			if(_health.Factor > _criticalTreshold) {
				if(_fadeTime > 0) {
					// The alpha equals 3*(fadeTime - TimeSinceHurt)/fadeTime. With fadeTime 2 it
					// stays at 1 or above until 1.33 s after a hit, then reaches 0 at 2 s and goes
					// negative after that.
					alpha = ((_fadeTime * 3) - (_health.TimeSinceHurt * 3)) / _fadeTime;
				}
			} else {
				// critical blinking
				alpha = (1 + Mathf.Sin(Time.time * Mathf.PI * 3)) * 0.5f;				
			}
		}
		
		Color c_color = new Color(1, 1, 1, alpha);
		Color c_bgColor = new Color(0, 0, 0, alpha);
		
		ForegroundSprite.color = c_color;
		_backgroundSprite.color = c_bgColor;
	}
}
