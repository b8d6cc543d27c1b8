/*
 * During battle, enables Target each frame only while the player's current weapon is not melee.
 */
using UnityEngine;

public class HorribleDebugEnabler : MonoBehaviour
{
	public MonoBehaviour Target;

	void Update ()
	{
		if(GameController.Instance == null)
		{
			Debug.LogWarning("HorribleDebugEnabler does not work outside of battle.");
			return;
		}
		Target.enabled = !GameController.Instance.Player.WeaponController.CurrentWeapon.IsMelee;
	}
}
