/*
 * Pre-battle setup logic for the weekly challenge. On enable it may first run the weapon dock
 * tutorial, then waits for the profile and clears equipped items whose stock is gone. Play asks
 * the pool to prepare each equipped item's prefab, then either starts at wave 0 or opens a
 * wave-select popup when the saved wave has a checkpoint. The CPPrevious and CPCurrent handlers
 * start from the previous or current checkpoint of that wave. StartGame fills empty weapon and
 * item slots, waits a frame, closes the popup, hands the checkpoint to the weekly challenge
 * controller and starts the battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BriraVel;

/// <summary>
/// Pre-battle screen: clears empty item slots, auto-fills gear on start and offers the briravel
/// video.
/// </summary>
public class BattleSetupGUIController : GUIControllerBase {
	public GameObject BriraVelAdButton;
	public TutorialControllerWeaponDock TutorialWD;
	
	/// <summary>
	/// Set in OnEnable and never cleared on disable, so it can still point at a disabled screen.
	/// </summary>
	public static BattleSetupGUIController Instance;
	
	void OnEnable() {
		Instance = this;
		Profile.PlayMusic("meta");
		
		// The tutorial runs only when both the feature flag and the helper agree; otherwise
		// initialisation starts straight away.
		if(DataManager.GetSettings().Features.WeaponDockTutorial && WeeklyChallengeHelper.ShouldShowWeaponDockTutorial()) {
			StartCoroutine(TutorialRoutine());
		}
		else {
			StartCoroutine(InitRoutine());
		}
	}
	
	void OnDisable() {
		// Stops the tutorial wait, the init routine and a pending StartGame if the screen is
		// closed part-way through.
		StopAllCoroutines();
	}
	
	private IEnumerator TutorialRoutine() {
		TutorialWD.ActivateTutorial();
		
		// Polls once per frame until the tutorial reports it is no longer active, then starts
		// initialisation as a separate coroutine.
		while (TutorialWD.TutorialActive)
			yield return 0;
		
		StartCoroutine(InitRoutine());
	}
	
	private IEnumerator InitRoutine() {
		while(!Profile.Loaded)
			yield return 0;
		
		Inventory inv = Profile.GetInventory();
		// Equipped items with zero stock are reset to NONE; indices 0 to 2 are read directly, so
		// EquippedItems must hold at least three entries.
		if(inv.GetItemCount(inv.EquippedItems[0]) == 0)
			inv.EquippedItems[0] = UsableItemType.NONE;
		if(inv.GetItemCount(inv.EquippedItems[1]) == 0)
			inv.EquippedItems[1] = UsableItemType.NONE;
		if(inv.GetItemCount(inv.EquippedItems[2]) == 0)
			inv.EquippedItems[2] = UsableItemType.NONE;
	}
	
	void Update() {
		// Button shows only while briravel is loading and a video is ready.
		if(BriraVelSystem.BBState == BriraVelSystem.State.UNAVAILABLE)
			BriraVelAdButton.SetActive(Advertisement.IsAdAvailable());
		else
			BriraVelAdButton.SetActive(false);
	}

	public void OnClick_OpenCurrencyShop() {
		GameController.GUI.OpenCurrencyShop();
	}
	
	public void OnClick_OpenBoosterShop() {
		ShopSceneController.TargetShop = ShopSceneController.TargetShopType.Booster;
		Profile.LoadShop(ShopSceneController.TargetShopType.Booster);
	}
	
	public void OnClick_WatchBriraVelAd() {
		// Input stays off until the video callback runs, so the UI is locked for the whole time
		// the ad system is busy.
		tk2dUIManager.Instance.InputEnabled = false;
		Advertisement.ShowVideo(delegate(bool success) {
			AnalyticsWrapper.AdWatched("instant_briravel");
			tk2dUIManager.Instance.InputEnabled = true;
			// The refill is granted only for a successful view, while the analytics event is
			// logged either way.
			if(success)
				BriraVelSystem.FillBriraVel();
		});
	}
	
	public void OnClick_Play() {
		foreach(UsableItemType type in Profile.GetInventory().EquippedItems)
		{
			if(type == UsableItemType.NONE)
				continue;
			
			// Each item's prefab is prepared with that item's maximum carry amount, and NONE slots
			// are skipped.
			PoolingSystem.Instance.Prepare(DataManager.GetUsableItemPrefab(type), DataManager.GetItemData(type).MaxCarryAmount);
		}

		// A checkpoint of 0 for the saved wave means there is nothing to resume, so the game
		// starts at wave 0 directly; any other value opens the wave selection popup.
		if( DataManager.GetWeeklyChallengeData().GetCheckpoint(WeeklyChallengeHelper.GetSavedCurrentWave()) == 0 )
		{
			OnClick_StartGame();
		}
		else
		{
			PopUpGUIController.Instance.Open("weekly_challenge_wave_select");
		}
	}
	
	public void OnClick_StartGame() {
		StartCoroutine(StartGame(0));
	}
	
	public void OnClick_StartGame_CPPrevious() {
		StartCoroutine(StartGame(DataManager.GetWeeklyChallengeData().GetPreviousCheckpoint(WeeklyChallengeHelper.GetSavedCurrentWave())));
	}
	
	public void OnClick_StartGame_CPCurrent() {
		StartCoroutine(StartGame(DataManager.GetWeeklyChallengeData().GetCheckpoint(WeeklyChallengeHelper.GetSavedCurrentWave())));
	}
	
	private IEnumerator StartGame(int checkPoint) {
		AutoFillEmptyEquipmentSlots();
		
		// Waits one frame after the auto-fill before closing the popup and starting the battle.
		yield return null;
		PopUpGUIController.Instance.Close(false);
		GameController.Instance.GameModeController.GetComponent<WeeklyChallengeController>().Run(checkPoint);
		GameController.Instance.StartBattle();
		
		AnalyticsWrapper.Custom("WeeklyChallenge_Started", false, new AnalyticsWrapper.Parameter[] {
			AnalyticsWrapper.Param("level_id", checkPoint),
			AnalyticsWrapper.Param("level_id_string", "level_" + checkPoint)
		});
	}
	
	/// <summary>
	/// Weapons: keep the unlocked ones of the three candidates, drop any already equipped, sort by
	/// score descending, then fill NONE slots from the front. Items: drop any already equipped,
	/// sort by inventory count descending and fill NONE slots the same way. E.g. slot 0 AUTOMATIC,
	/// slot 1 NONE, PENETRATING scoring 3.2 and EXPLOSIVE 2.5 gives slot 1 PENETRATING.
	/// </summary>
	private void AutoFillEmptyEquipmentSlots()
	{
		Inventory inventory = Profile.GetInventory();
		
		List<WeaponType> unlockedWeapons = new List<WeaponType>() { WeaponType.AUTOMATIC, WeaponType.PENETRATING, WeaponType.EXPLOSIVE };
		// The index advances only when an entry is kept, because RemoveAt shifts the next entry
		// into position i.
		for(int i = 0; i < unlockedWeapons.Count; )
		{
			if(Profile.GetWeaponProgress().GetWeaponStatsByType(unlockedWeapons[i]).Unlocked)
				++i;
			else
				unlockedWeapons.RemoveAt(i);
		}
		
		for(int i = 0; i < inventory.EquippedWeapons.Length; i++)
		{
			int index = unlockedWeapons.IndexOf(inventory.EquippedWeapons[i]);
			if(index == -1) continue;		// not in the list (either removed already or currently equipped)
			unlockedWeapons.RemoveAt(index);
		}
		
		unlockedWeapons.Sort(
			delegate(WeaponType weapon1, WeaponType weapon2) {
				float score1 = CalculateWeaponScore(weapon1);
				float score2 = CalculateWeaponScore(weapon2);
				return score2.CompareTo(score1);	// descending order
			}
		);
		
		// Empty slots are filled left to right from the front of the sorted list, and once the
		// list runs out the remaining slots stay NONE.
		for(int i = 0; i < inventory.EquippedWeapons.Length; i++)
		{
			if(inventory.EquippedWeapons[i] == WeaponType.NONE)
			{
				if(unlockedWeapons.Count > 0)
				{
					inventory.EquippedWeapons[i] = unlockedWeapons[0];
					unlockedWeapons.RemoveAt(0);
				}
			}
		}
		
		
		List<UsableItemType> items = new List<UsableItemType>() { UsableItemType.EXPLOSIVE_BARREL, UsableItemType.SCYTHE_WHEEL, UsableItemType.WRECKING_BALL };
		for(int i = 0; i < inventory.EquippedItems.Length; i++)
		{
			int index = items.IndexOf(inventory.EquippedItems[i]);
			if(index == -1) continue;		// not in the list (either removed already or currently equipped)
			items.RemoveAt(index);
		}
		
		items.Sort(
			delegate(UsableItemType item1, UsableItemType item2) {
				// The most stocked remaining item goes into the first empty item slot.
				int count1 = inventory.GetItemCount(item1);
				int count2 = inventory.GetItemCount(item2);
				return count2.CompareTo(count1);	// descending order
			}
		);
		
		for(int i = 0; i < inventory.EquippedItems.Length; i++)
		{
			if(inventory.EquippedItems[i] == UsableItemType.NONE)
			{
				if(items.Count > 0)
				{
					inventory.EquippedItems[i] = items[0];
					items.RemoveAt(0);
				}
			}
		}
	}
	
	private float CalculateWeaponScore(WeaponType type)
	{
		WeaponStats stats = Profile.GetWeaponProgress().GetWeaponStatsByType(type);
		// Level plus half the progress; e.g. level 3 with progress 0.4 scores 3.2, beating level 3
		// at 0.2 (3.1) but not level 4 at 0 (4.0).
		return stats.CurrentLevel + stats.GetLevelProgress() * 0.5f;
	}
}
