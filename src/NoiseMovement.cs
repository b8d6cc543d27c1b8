/*
 * Each frame, sets local position to a rest position plus a seeded noise vector sampled over time,
 * so the object wanders around that rest point.
 */
using UnityEngine;

public class NoiseMovement : MonoBehaviour {
	Transform _transform;
	Vector3 _startPosition;
	public Vector2 NoiseScale = Vector2.one;
	public float TimeScale = 1f;
	public int Seed;
	public bool UseRandomSeed;
	public bool IgnoreUnityTimeScale;
	public bool ChangeDefaultPositionOnEnable;

	void Awake()
	{
		_transform = transform; 
		_startPosition = _transform.localPosition;
	}

	void OnEnable() {
		// A fresh seed on each enable gives a different path each time.
		if (UseRandomSeed)
			Seed = Random.Range(0, 10000);

		// Takes the rest point from the current position, not the one captured in Awake.
		if (ChangeDefaultPositionOnEnable)
			_startPosition = _transform.localPosition;
	}

	void Update() {
		if (IgnoreUnityTimeScale) 
			_transform.localPosition = _startPosition + (Vector3)BriraVel.Utility.NoiseVector(Seed, Time.unscaledTime, NoiseScale.x, NoiseScale.y, TimeScale);
		else
			_transform.localPosition = _startPosition + (Vector3)BriraVel.Utility.NoiseVector(Seed, Time.time, NoiseScale.x, NoiseScale.y, TimeScale);
	}
}
