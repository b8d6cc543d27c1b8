/*
 * Once the game controller is initialised, passes the player's bee pool size to the text helper
 * every frame to update the counter.
 */
using BriraVel;
using UnityEngine;

public class BeePoolIndicatorController : MonoBehaviour {
	public tk2dTextMesh CountText;

	void Update() {
		if(!GameController.Instance.IsInitialized) return;
		
		TextUtilities.IncrementNumbers(CountText, GameController.Instance.Player.BeePoolSize);
	}
}
