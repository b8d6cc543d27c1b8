/*
 * Fills the carousel with one pooled row per achievement definition each time the popup is
 * enabled, after data has loaded and a 0.2 second pause. Each row's Setup also creates any missing
 * saved record for its ID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using BriraVel;

public class AchievementsGUI : GUICarousel {
	// Builds the list each time the popup is shown.
	private void OnEnable() {
		StartCoroutine(Fill());
	}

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
