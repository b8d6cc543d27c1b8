/*
 * Walks the player through setting up the weapon dock. It first empties the three item slots and
 * two weapon slots and makes sure one of each booster is owned. It then blocks tk2d UI input and
 * moves a pooled pointer over five slots in turn. A mouse click near the current slot is forwarded
 * as a simulated click. Each step ends when the inventory holds the expected type in that slot, or
 * right after a forwarded click. Finally it marks the tutorial as shown, restores input and sends
 * an analytics event.
 */
using System.Collections;
using NDF;
using BriraVel;
using UnityEngine;

public class TutorialControllerWeaponDock : MonoBehaviour
{
	public WDBoosterSlot Item0;
	public WDBoosterSlot Item1;
	public WDBoosterSlot Item2;

	public WDWeaponSlot Weapon1;
	public WDWeaponSlot Weapon2;

	/// <summary>
	/// True from ActivateTutorial until the routine finishes or the component is disabled.
	/// </summary>
	public bool TutorialActive { get; private set; }

    void OnDisable()
    {
        TutorialActive = false;
    }

    public void ActivateTutorial()
	{
		TutorialActive = true;
		StartCoroutine(TutorialRoutine());
	}

	void Update()
	{
	    // Escape writes the final loadout straight into the inventory, so each remaining wait loop
	    // ends at its next check. The order here matches the loops: item 1 is the scythe wheel and
	    // item 2 is the wrecking ball.
	    if (Input.GetKeyDown(KeyCode.Escape)
        && TutorialActive)
		{
            Profile.GetInventory().EquippedItems[0] = UsableItemType.EXPLOSIVE_BARREL;
            Profile.GetInventory().EquippedItems[1] = UsableItemType.SCYTHE_WHEEL;
            Profile.GetInventory().EquippedItems[2] = UsableItemType.WRECKING_BALL;
            Profile.GetInventory().EquippedWeapons[0] = WeaponType.AUTOMATIC;
            Profile.GetInventory().EquippedWeapons[1] = WeaponType.PENETRATING;
		}
	}

	IEnumerator TutorialRoutine()
	{
	    var pointer = PoolingSystem.Instance.Get<Transform>("TutorialPointer");
	    // The optional highlight child is shown only for this tutorial and is hidden again before
	    // the pointer goes back to the pool.
	    var highlight = pointer.FindChild("HighlightRoot");
	    if (highlight != null)
	    {
	        highlight.SetActive(true);
	    }
	    var follow = pointer.GetComponent<TransformFollower>();
	    pointer.gameObject.SetActive(false);

		tk2dUIManager.Instance.InputEnabled = false;

		UnequipItemsAndWeapons();
		// Guarantees one of each booster, so every item step can be completed.
		EnsureSufficientBoosters();

		yield return new WaitForRealSeconds(1f);

        pointer.SetActive(true);

        follow.StartToFollow(Item0.transform, new Vector3(0f, 0f, 0f));

		// Input is disabled again every frame, so a forwarded click is the only way the player can
		// reach the slot. The break leaves the step after a nearby click without checking that the
		// item was actually equipped.
		while (Profile.GetInventory().EquippedItems[0] != UsableItemType.EXPLOSIVE_BARREL)
		{
			tk2dUIManager.Instance.InputEnabled = false;
			if (Input.GetMouseButtonDown(0))
			{
				// Only x and y of this world point are compared with the slot.
				var inputWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if (CheckClickPosition(Item0.transform, inputWorldPos))
				{
					Item0.GetComponent<tk2dUIItem>().SimulateClick();
					break;
                }
			}

			yield return 0;
		}

        follow.StartToFollow(Item1.transform, new Vector3(0f, 0f, 0f));

		// Same pattern for item slot 1, which expects the scythe wheel.
		while (Profile.GetInventory().EquippedItems[1] != UsableItemType.SCYTHE_WHEEL)
		{
			tk2dUIManager.Instance.InputEnabled = false;

			if (Input.GetMouseButtonDown(0))
			{
				var inputWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if (CheckClickPosition(Item1.transform, inputWorldPos))
				{
					Item1.GetComponent<tk2dUIItem>().SimulateClick();
					break;
                }
			}

			yield return 0;
		}

        follow.StartToFollow(Item2.transform, new Vector3(0f, 0f, 0f));

		while (Profile.GetInventory().EquippedItems[2] != UsableItemType.WRECKING_BALL)
		{
			tk2dUIManager.Instance.InputEnabled = false;
			if (Input.GetMouseButtonDown(0))
			{
				var inputWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if (CheckClickPosition(Item2.transform, inputWorldPos))
				{
					Item2.GetComponent<tk2dUIItem>().SimulateClick();
					break;
                }
			}

			yield return 0;
		}

        follow.StartToFollow(Weapon1.transform, new Vector3(0f, 0f, 0f));

		// Weapon slot 0 expects the automatic weapon, and slot 1 expects the penetrating one.
		while (Profile.GetInventory().EquippedWeapons[0] != WeaponType.AUTOMATIC)
		{
			tk2dUIManager.Instance.InputEnabled = false;
			if (Input.GetMouseButtonDown(0))
			{
				var inputWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if (CheckClickPosition(Weapon1.transform, inputWorldPos))
				{
					Weapon1.GetComponent<tk2dUIItem>().SimulateClick();
					break;
                }
	    	}

			yield return 0;
		}

        follow.StartToFollow(Weapon2.transform, new Vector3(0f, 0f, 0f));

	 	while (Profile.GetInventory().EquippedWeapons[1] != WeaponType.PENETRATING)
	 	{
			tk2dUIManager.Instance.InputEnabled = false;
			if (Input.GetMouseButtonDown(0))
			{
				var inputWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				if (CheckClickPosition(Weapon2.transform, inputWorldPos))
				{
					Weapon2.GetComponent<tk2dUIItem>().SimulateClick();
					break;
                }
     		}

		 	yield return 0;
	 	}

        if (highlight != null)
        {
            highlight.SetActive(false);
        }
        // The same pooled "TutorialPointer" is used by the battle tutorial, which never touches
        // the highlight, so it is switched off first.
        PoolingSystem.Release(pointer.gameObject);

        WeeklyChallengeHelper.MarkShownWeaponDockTutorial();
		tk2dUIManager.Instance.InputEnabled = true;
		TutorialActive = false;

		AnalyticsWrapper.Custom("WeaponDockTutorial", false);

		yield return 0;
	}

	private bool CheckClickPosition(Transform transform, Vector3 inputPos)
	{
        // Compares the slot's world position with the world click position, within 2 units on each
        // axis.
        var xThreshold = BriraVel.Utility.Approximately(transform.position.x, inputPos.x, 2f);
        var yThreshold = BriraVel.Utility.Approximately(transform.position.y, inputPos.y, 2f);
        
        // For example, a slot at (0, 0) accepts a click at (1.5, -1.9) but rejects one at (2.5, 0)
        // on x.
        if (xThreshold && yThreshold)
        {
            return true;
        }

         return false;
    }

    /// <summary>
    /// Clears every slot the tutorial checks, so no step is already satisfied at the start.
    /// </summary>
    void UnequipItemsAndWeapons()
    {
        Profile.GetInventory().EquippedItems[0] = UsableItemType.NONE;
        Profile.GetInventory().EquippedItems[1] = UsableItemType.NONE;
        Profile.GetInventory().EquippedItems[2] = UsableItemType.NONE;
        Profile.GetInventory().EquippedWeapons[0] = WeaponType.NONE;
        Profile.GetInventory().EquippedWeapons[1] = WeaponType.NONE;
	}

	/// <summary>
	/// Adds one booster only where the count is zero and leaves existing stock unchanged.
	/// </summary>
	void EnsureSufficientBoosters()
	{
		if (Profile.GetInventory().GetItemCount(UsableItemType.EXPLOSIVE_BARREL) == 0)
		{
			Profile.GetInventory().AddItem(UsableItemType.EXPLOSIVE_BARREL, 1);
		}

		if (Profile.GetInventory().GetItemCount(UsableItemType.SCYTHE_WHEEL) == 0)
		{
			Profile.GetInventory().AddItem(UsableItemType.SCYTHE_WHEEL, 1);
		}

		if (Profile.GetInventory().GetItemCount(UsableItemType.WRECKING_BALL) == 0)
		{
			Profile.GetInventory().AddItem(UsableItemType.WRECKING_BALL, 1);
		}
	}

    /// <summary>
    /// Equips the smaller of the item's max carry amount and the owned count; for example, max 3
    /// with 1 owned equips 1.
    /// </summary>
    void EquipItem(ItemSlotController slot, UsableItemType type)
    {
        var maxItemSlot = DataManager.GetItemData(type).MaxCarryAmount;
        var itemCount = Profile.GetInventory().GetItemCount(type);

        slot.ForceEquip(type, Mathf.Min(maxItemSlot, itemCount));
    }
}
