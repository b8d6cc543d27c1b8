/*
 * Keeps a row of Count pooled prefabs spaced Interval apart, moving along Speed scaled by the
 * background velocity modifier; whenever the travelled distance reaches Interval, the front
 * instance is released and a new one is spawned at the start.
 */
using System.Collections.Generic;
using BriraVel;
using UnityEngine;

public class PrefabScroller : MonoBehaviour
{
	private Transform _transform;
	private float _movement;

	private List<Transform> _prefabs = new List<Transform>();

	public Vector3 Speed;

	public float Interval;

	public int Count;

	public string[] PrefabPool;

	public bool RandomXFlip;

	private void Awake()
	{
		_transform = GetComponent<Transform>();

		// Prepare
		foreach(string prefab in PrefabPool)
		{
			PoolingSystem.Instance.Prepare(prefab, 3, force: false);
		}

		// Spawn initial prefabs
		for (int i = Count - 1; i >= 0; --i)
		{
			Spawn(i * Interval);
		}
	}

	private void Update()
	{
		// Not yet spawned
		if(_prefabs.Count == 0)
		{
			return;
		}

		var v = Speed * GameController.Instance.BackgroundVelocityModifier * Time.deltaTime;
		float dis = v.magnitude;
		_movement += dis;

		// Recycle and respawn
		if (_movement >= Interval)
		{
			// Keeping the remainder (2.3 moved with Interval 2 leaves 0.3) spawns the new instance
			// that far along, so spacing stays even.
			_movement -= Interval;
			PoolingSystem.Release(_prefabs[0].gameObject);
			_prefabs.RemoveAt(0);
			Spawn(_movement);
		}

		// Move all
		foreach(var t in _prefabs)
		{
			t.position += v;
		}
	}

	private void Spawn(float offset)
	{
		var prefab = PrefabPool.ArrayGetRandom();
		var spawnPos = _transform.position + Speed.normalized * offset;
		var t = PoolingSystem.Instance.Get<Transform>(prefab, spawnPos);

		if(RandomXFlip && Random.value > 0.5f)
		{
			t.SetScaleX(t.localScale.x * -1);
		}

		_prefabs.Add(t);
	}
}
