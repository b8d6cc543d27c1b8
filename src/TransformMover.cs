/*
 * Each frame, translates the object by Direction, optionally rescaled to Speed, plus optional 2D
 * physics gravity.
 */
using UnityEngine;

public class TransformMover : MonoBehaviour {
	Transform _tr;
	public bool UseLocalSpace;
	public Vector3 Direction;
	public float Speed;
	public bool UseGravity;
	public bool NormalizeToSpeed = true;


	void Awake() {
		_tr = transform;
	}

	void Update()
	{
		var vel = Direction;
		// Without normalizing, Direction itself is the velocity and Speed is ignored.
		if (NormalizeToSpeed)
		{
			vel.Normalize();
			vel *= Speed;
		}

		var finalMove = vel * Time.deltaTime;

		if (UseGravity)
			finalMove += (Vector3)Physics2D.gravity * Time.deltaTime;

		_tr.Translate(finalMove, UseLocalSpace ? Space.Self : Space.World);
	}
}
