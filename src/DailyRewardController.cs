/*
 * Builds one pooled carousel tile per reward entry, draws the streak progress bar, and grants
 * today's reward as boosters. consecutiveDays counts from 1, so day n uses reward[n-1].
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardController : MonoBehaviour
{
	public GUICarousel carousel;
	public tk2dClippedSprite Bar;
	public GameObject BarTip;

	int[] _reward;

	public void Setup(int consecutiveDays, int[] reward){

		_reward = reward;

		List<GUICarouselItem> carouselItems = new List<GUICarouselItem>();

		for (int index = 0; index < reward.Length; index++) {
			var display = PoolingSystem.Instance.Get<DailyRewardDisplay>("Meta/DailyReward");
			display.Setup(index + 1, consecutiveDays, reward[index]);
			carouselItems.Add(display.GetComponent<GUICarouselItem>());
		}

		// The second argument is consecutiveDays minus 3, so day 5 passes 2.
		carousel.InitCarousel(carouselItems.ToArray(), consecutiveDays - 3);

		// Each day after the first adds 0.03448 of width, so day 30 gives 29 × 0.03448 ≈ 0.9999,
		// almost full.
		Bar.SetWidth(0.03448f * (consecutiveDays - 1), 0.01f);

		// The tip is shown only on day 30.
		BarTip.SetActive(consecutiveDays == 30);

		// Day n gives the n-th reward, the one shown on today's tile.
		GiveBoosterReward(_reward[consecutiveDays - 1]);

	}

	/// <summary>
	/// Adds the same amount of each of three booster types, then saves the profile once.
	/// </summary>
	private void GiveBoosterReward(int amount){

		BriraVel.Profile.GetInventory().AddItem(UsableItemType.SCYTHE_WHEEL, amount);
		BriraVel.Profile.GetInventory().AddItem(UsableItemType.EXPLOSIVE_BARREL, amount);
		BriraVel.Profile.GetInventory().AddItem(UsableItemType.WRECKING_BALL, amount);

		BriraVel.Profile.GetInstance().SaveProfile(false, false, true, false);

	}

}
