/*
 * Spins the object about Z at RotationSpeed degrees per second, with an optional reset, random
 * angle or reversed spin on enable.
 */
using UnityEngine;
using BriraVel;

public class Rotator : MonoBehaviour {
	public float RotationSpeed;
	public bool RandomRotationDirection;
	public bool ResetRotationOnEnable;
	public bool RandomRotationOnEnable;
	Transform _tr;
	Quaternion _defaultRotation;

	void Awake() {
		_tr = transform;
		_defaultRotation = _tr.rotation;
	}

	void Update () {
		if (!Utility.Approximately(RotationSpeed, 0)) 
			_tr.Rotate(new Vector3(0, 0, RotationSpeed * Time.deltaTime));
	}

	void OnEnable()
	{
		if (ResetRotationOnEnable)
			_tr.rotation = _defaultRotation;
		else if (RandomRotationOnEnable)
			_tr.Rotate(new Vector3(0, 0, Random.Range(-180f, 180f)));

		// The flip changes the stored speed, so each enable may reverse whatever direction the
		// previous one left.
		if (RandomRotationDirection && Random.value < 0.5f)
			RotationSpeed *= -1;
	}
}
