/*
 * Moves a pooled sprite prop in world space each frame, using its own Velocity or the foreground
 * velocity along x, plus an optional Perlin-noise wobble, and gives it a random uniform sprite
 * scale whenever it is enabled.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(PoolAnchor))]
[RequireComponent(typeof(tk2dSprite))]
public class PropController : MonoBehaviour {

	public Transform Transform { get; private set; } // Cache
	public tk2dSprite Sprite { get; private set; } // Cache

	private float _seed;

	public bool UseForegroundVelocity;
	public Vector3 Velocity;
	public float VelocityVariance;
	public float VarianceTimeMod = 1f;

	public Vector2 ScaleRange = Vector2.one;
	public bool AllowFlipping = true;

	protected virtual void Awake() {
		Transform = GetComponent<Transform>();
		Sprite = GetComponent<tk2dSprite>();

		// Each instance gets its own noise seed, so props with the same settings wobble out of
		// step.
		_seed = Random.value;
	}

	protected virtual void Update() {
		var v = Velocity;
		if(UseForegroundVelocity) {
			v = Vector3.right * GameController.Instance.ForegroundVelocity;
		}

		if(VelocityVariance > 0) {
			// PerlinNoise returns about 0 to 1, so 0.5 minus it centres the offset near zero,
			// within about half of VelocityVariance either way.
			float x = (0.5f - Mathf.PerlinNoise(Time.time * VarianceTimeMod, _seed)) * VelocityVariance;
			float y = (0.5f - Mathf.PerlinNoise(_seed * VarianceTimeMod, Time.time)) * VelocityVariance;

			v += new Vector3(x, y, 0);
		}

		Transform.Translate(v * Time.deltaTime, Space.World);

	}

	private void OnEnable() {
		Sprite.scale = Vector3.one * Random.Range(ScaleRange.x, ScaleRange.y);
	}

}
