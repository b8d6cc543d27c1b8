using UnityEngine;

public class CameraShaker : MonoBehaviour
{
	Transform  _transform;
	Vector3 _initalLocalPosition;
	float _amplitude;

	/// <summary>
	/// Amount which amplitude decrease after every frame
	/// </summary>
	public float AmplitudeDecay = 0.8f;

	/// <summary>
	/// Direclty influences shake frequency
	/// Built in primitive noise is used as the basis for shake motion.
	/// </summary>
	public float Frequency = 1f;
	public float Scale = 1f;

	public float Amplitude
	{
		get { return _amplitude; }
		// Clamped to 0..1, so any larger shake request is capped at full strength.
		set { _amplitude = Mathf.Clamp01(value); }
	}

	void Awake()
	{
		_transform = GetComponent<Transform>();
		_initalLocalPosition = _transform.localPosition;
	}

	void Update()
	{
		// Below 0.01 the shake ends, and the position snaps back exactly to the original.
		if (Amplitude < 0.01f)
		{
			_transform.localPosition = _initalLocalPosition;
			return;
		}

		float timeScaledFrequency = Time.time * Frequency;
		// Offsets are centred on 0 (range about -0.5..0.5) so the shake wanders around the start
		// position. X and Y sample separate noise axes.
		float perlinX = Mathf.PerlinNoise(timeScaledFrequency, 0) - 0.5f;
		float perlinY = Mathf.PerlinNoise(0, timeScaledFrequency) - 0.5f;

		Vector3 newPosition = _initalLocalPosition + new Vector3 (perlinX, perlinY, 0f) * Amplitude * Scale;


		_transform.localPosition = newPosition;

		// Decay is applied per frame, not per second, so the shake length depends on frame rate.
		// With 0.8, a full shake drops below 0.01 in about 21 frames.
		Amplitude *= AmplitudeDecay;
	}
}
