/*
 * Displays a base amount and a pending bonus; after ApplyBonuses, LateUpdate moves the bonus into
 * the base at a fixed rate until the bonus is spent.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dSprite))]
public class CurrencyDisplayController : MonoBehaviour {
	private int _applyRoll = 0;
	
	public tk2dTextMesh BaseValueText;
	public tk2dTextMesh BonusValueText;
	
	public int BaseValue { get; set; }
	public int BonusValue { get; set; }
	
	void LateUpdate() {
		BaseValueText.text = BaseValue.ToString();
		
		if(_applyRoll > 0) {
			// The frame's share is rounded up and capped by the remaining bonus, so BonusValue
			// never drops below zero.
			int toAdd = Mathf.Min(BonusValue, Mathf.CeilToInt(_applyRoll * Time.deltaTime));
			BaseValue += toAdd;
			BonusValue -= toAdd;
			if(BonusValue <= 0)
				_applyRoll = 0;
		}
		
		if(BonusValue > 0) {
			BonusValueText.gameObject.SetActive(true);
			BonusValueText.text = string.Format("+{0}", BonusValue);
		}
		else
			BonusValueText.gameObject.SetActive(false);
	}
	
	public void ApplyBonuses(float applyTime) {
		if(applyTime <= 0f || BonusValue <= 0)
			return;
		// Sets a rate in units per second, rounded up; e.g. a bonus of 100 over 2 s gives 50 per
		// second, which at 60 fps moves ceil(50/60) = 1 per frame.
		_applyRoll = Mathf.CeilToInt(BonusValue / applyTime);
	}
}
