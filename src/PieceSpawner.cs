using System;
using UnityEngine;

/// <summary>
/// Piece spawner.
/// Attach to any object and it will spawn pieces based on parameters.
/// </summary>
public class PieceSpawner : MonoBehaviour
{
	/// <summary>
	/// The prefab of the piece.
	/// </summary>
	public string Prefab;

	/// <summary>
	/// The piece sprites.
	/// One of these will be used on spawn.
	/// </summary>
	public string[] PieceSprites;

	/// <summary>
	/// The spawn rate.
	/// Value negative, will only spawn once. (on enable)
	/// </summary>
	public float SpawnRate = -1.0f;

	/// <summary>
	/// The amount to spawn.
	/// </summary>
	public int Amount = 10;

	/// <summary>
	/// The speed.
	/// </summary>
	public float Speed = 1.0f;

	private void OnEnable()
	{
		// A negative SpawnRate makes Invoke fire on the next frame, so the pieces are spawned once
		// on enable.
		Invoke("Spawn", SpawnRate);
	}

	private void OnDisable()
	{
		// Stops the repeat chain so a later re-enable does not run two Spawn loops at once.
		CancelInvoke();
	}

	private void Spawn()
	{
		int pieceSpritesLength = PieceSprites.Length;

		// With no sprite names there is nothing to pick from, so nothing spawns and the repeat is
		// never rescheduled.
		if (pieceSpritesLength == 0)
		{
			return;
		}

		for (int i = 0; i < Amount; i++)
		{
			Particle piece = PoolingSystem.Instance.Get<Particle>(Prefab, transform.position, Quaternion.identity);
			// Random.Range with ints excludes the upper bound, so the index stays within the
			// array.
			piece.Setup(UnityEngine.Random.insideUnitCircle * Speed, 2, 0, PieceSprites[UnityEngine.Random.Range(0, pieceSpritesLength)]);
		}

		// Repeat spawning if enabled.
		if (SpawnRate >= 0.0f)
		{
			Invoke("Spawn", SpawnRate);
		}
	}
}
