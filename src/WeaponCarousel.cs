using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The shop's weapon carousel. Its items are the WeaponUpgradeCarouselItems placed under
/// CarouselItemRoot in the scene; once the profile is loaded it lays them out and reports the
/// weapon in front through OnFocusChanged.
/// </summary>
public class WeaponCarousel : GUICarousel
{
	public event Action<GUICarouselItem> OnFocusChanged;

	public int StartIndex = 0;

	private IEnumerator Start()
	{
		while (!BriraVel.Profile.Loaded)
		{
			yield return 0;
		}

		InitCarousel(CarouselItemRoot.GetComponentsInChildren<WeaponUpgradeCarouselItem>(true), StartIndex);
	}

	protected override void FocusChanged(GUICarouselItem item)
	{
		if (OnFocusChanged != null)
		{
			OnFocusChanged(item);
		}
	}
}
