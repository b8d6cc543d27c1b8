/*
 * Moves a spawn hole along with the foreground. Each time the hole is enabled, it waits a delay,
 * shakes the camera, throws pooled dirt particles and then grows from zero scale.
 */
using UnityEngine;
using System.Collections;

public class MonsterHoleController : MonoBehaviour
{
	Transform _transform;

	public float OpeningSpeed;
	public float OpeningDelay;
	public string DirtParticlePrefab = "Enemies/SpawnHoleParticle";

	void Awake ()
	{
		_transform = GetComponent<Transform>();
	}

	void Update ()
	{
		_transform.position += Vector3.right * GameController.Instance.ForegroundVelocity * Time.deltaTime;
	}

	void OnEnable ()
	{
		// Resetting the scale here makes a reused, re-enabled hole open again from nothing.
		_transform.localScale = Vector3.zero;

		StartCoroutine(OpeningRoutine());
	}

	IEnumerator OpeningRoutine ()
	{
		yield return new WaitForSeconds(OpeningDelay);

		GameController.Instance.ShakeCamera(2f);

		for (int i = 0; i < 25; i++)
		{
			// Dirt spawns in a band 5 units wide, level with or below the hole's position.
			var position = _transform.position + new Vector3(Random.Range(-2.5f, 2.5f), Random.Range(0, -2f), 0);

			var dirt = PoolingSystem.Instance.Get<Particle>(DirtParticlePrefab, position, null, PoolType.DEFAULT);
			var velocity = Vector3.up * 11f + Random.insideUnitSphere * 6f;
			dirt.Setup(velocity, 0.5f, Random.Range(0.2f, 0.7f));
			dirt.Sprite.scale = Vector3.one * Random.Range(2f, 8f);
		}

		var openingFactor = 0f;
		// The scale grows linearly, so an OpeningSpeed of 2 opens the hole in about half a second,
		// and the last step can push the scale slightly past 1.
		while (openingFactor < 1f)
		{
			openingFactor += OpeningSpeed * Time.deltaTime;
			_transform.localScale = Vector3.one * openingFactor;
			yield return null;
		}
	}
}
