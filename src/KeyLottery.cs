using System.Collections.Generic;

/// <summary>
/// Draws keys at random, each with odds proportional to its weight. Keys with no positive weight
/// are never added. A seed makes the sequence of draws repeatable.
/// </summary>
public class KeyLottery
{
	private readonly List<string> _keys = new List<string>();
	private readonly List<int> _weights = new List<int>();
	private int _totalWeight;
	private System.Random _rng;

	public KeyLottery()
	{
		ResetRNG();
	}

	public KeyLottery(Dictionary<string, int> rates, int? seed)
	{
		foreach (var pair in rates)
			AddKey(pair.Value, pair.Key);

		ResetRNG(seed);
	}

	/// <summary>
	/// The number of keys that can be drawn.
	/// </summary>
	public int Count
	{
		get { return _keys.Count; }
	}

	/// <summary>
	/// With a white list, a key missing from it is left out.
	/// </summary>
	public void AddKey(int weight, string key, List<string> whiteList = null)
	{
		if (weight <= 0 || (whiteList != null && !whiteList.Contains(key)))
			return;

		_keys.Add(key);
		_weights.Add(weight);
		_totalWeight += weight;
	}

	/// <summary>
	/// A weighted draw; null when there is no key.
	/// </summary>
	public string Get()
	{
		if (_keys.Count == 0)
			return null;

		int ticket = _rng.Next(_totalWeight);
		for (int i = 0; i < _keys.Count; i++)
		{
			if (ticket < _weights[i])
				return _keys[i];
			ticket -= _weights[i];
		}
		return _keys[_keys.Count - 1];
	}

	/// <summary>
	/// Restarts the draws; without a seed they are not repeatable.
	/// </summary>
	public void ResetRNG(int? seed = null)
	{
		_rng = seed.HasValue ? new System.Random(seed.Value) : new System.Random();
	}
}
