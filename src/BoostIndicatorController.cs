/*
 * Shows up to three timed-boost icons, hiding any with no time left and packing the visible ones
 * left to right, Offset apart. Icons with under 2.25 seconds left pulse in alpha.
 */
using UnityEngine;
using BriraVel;

public class BoostIndicatorController : MonoBehaviour {
	public tk2dSprite DamageBonus;
	public tk2dSprite LootBonus;
	public tk2dSprite Slowdown;
	
	public float Offset = 1f;
	
	void Update() {
		PlayerCore player = GameController.Instance.Player;
		float offset = 0f;
		
		SetupIndicator(player.DamageBonusDuration, DamageBonus, ref offset);
		SetupIndicator(player.LootBonusDuration, LootBonus, ref offset);
		SetupIndicator(player.SlowdownDuration, Slowdown, ref offset);
	}
	
	private void SetupIndicator(float duration, tk2dSprite sprite, ref float offset) {
		if(duration > 0f) {
			sprite.gameObject.SetActive(true);
			sprite.transform.localPosition = new Vector3(offset, 0, 0);
			if(duration < 2.25f) {
				// Alpha swings between 1/3 and 1 with a 0.5 s period; e.g. at 0.875 s left the
				// sine is 1 and alpha is 1, and at 1.0 s the sine is 0 and alpha is 2/3.
				float alpha = (2f + Mathf.Sin((duration + 0.75f) * 4f * Mathf.PI)) / 3f;
				sprite.color = new Color(1f, 1f, 1f, alpha);
			}
			else {
				sprite.color = Color.white;
			}
			// Only visible icons advance the offset, so hidden ones leave no gap.
			offset += Offset;
		}
		else {
			sprite.gameObject.SetActive(false);
		}
	}
}
