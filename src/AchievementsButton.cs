/*
 * Lights a notification badge while any achievement can be claimed, and opens the achievements
 * popup on click. Checks start once data has loaded plus two seconds, then repeat every second for
 * as long as the object lives.
 */
using BriraVel;
using System.Collections;
using UnityEngine;

public class AchievementsButton : MonoBehaviour {

	public GameObject Notification;

	private bool _initialized = false;

	private IEnumerator Start () 
	{
		Notification.SetActive(false);

		//Wait until data is loaded
		while (!DataManager.DataLoaded)
		{
			yield return 0;
		}

		yield return new WaitForSeconds(2);

		while (true)
		{
			var achievements = Profile.GetAchievements();
			if (achievements != null && achievements.Achievements != null && achievements.Achievements.Count > 0)
			{
				foreach (var achievement in achievements.Achievements)
				{
					// The loop stops at the first claimable entry, so the badge ends on only if
					// one exists; entries checked before it only switch it off.
					if (achievement.IsClaimable())
					{
						Notification.SetActive(true);
						break;
					}
					else
					{
						Notification.SetActive(false);
					}
				}
			}
			else
			{
				Notification.SetActive(false);
			}
			yield return new WaitForSeconds(1);
		}

	}


	private void OnClick_OpenAchievementsGUI()
	{
		PopUpGUIController.Instance.Open("achievements");
	}
}
