using UnityEngine;
using BriraVel.Progress;

/// <summary>
/// A single pooled blocker object, created on first activation and reused after that.
/// </summary>
public static class BlockerManager
{
    public static bool IsActive { get { return _blocker != null && _blocker.activeSelf; } }
	
	static GameObject _blocker;
	
	/// <summary>
	/// Activates (or Initializes if null) the blocker
	/// </summary>
	/// <param name="sortingLayer">Sorting layer of the blocker's renderer</param>
    public static void Activate(string sortingLayer = "Default")
	{
		if (_blocker == null)
			_blocker = PoolingSystem.Instance.Get("BlockProgress", null, null, PoolType.DEFAULT);
		else
			_blocker.SetActive(true);
        
        // The sorting layer is applied on every activation, so each caller picks where the blocker
        // draws.
        _blocker.GetComponent<Renderer>().sortingLayerName = sortingLayer;
	}
    
    public static void Deactivate()
	{
		if (_blocker == null)
			return;
        
		_blocker.SetActive(false);
	}
}
