using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BriraVel;

public class AchievementsGUI : GUICarousel {
	// Mend: the popup panel shows its contents for one frame at load and then hides them, which
	// stopped this routine (as a Start) before it built the list; so it runs each time it is shown.
	private void OnEnable() {
		StartCoroutine(Fill());
	}

	/// <summary>
	/// Waits for the data load, then a short extra delay, before building pooled items in data
	/// order.
	/// </summary>
	private IEnumerator Fill() {
		while(!DataManager.DataLoaded) {
			yield return 0;
		}
		yield return new WaitForSeconds(0.2f);
		List<GUICarouselItem> achItems = new List<GUICarouselItem>();
		AchievementData[] achievementData = DataManager.GetAchievementsData();
		foreach(AchievementData ach in achievementData) {
			AchievementGUIItem achievement = PoolingSystem.Instance.Get<AchievementGUIItem>("WorldMap/GUIAchievementItem", null, null, PoolType.DEFAULT);
			achievement.Setup(ach);
			achItems.Add(achievement);
		}
		InitCarousel(achItems.ToArray(), 0);
	}
}
