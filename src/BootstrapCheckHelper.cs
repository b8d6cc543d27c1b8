/*
 * Reloads the game on awake when no LifetimeObject instance exists.
 */
using UnityEngine;

public class BootstrapCheckHelper : MonoBehaviour
{
	void Awake()
	{
		if(LifetimeObject.Instance == null)
			BriraVel.Profile.ReloadGame ();
	}
}
