/*
 * Drives one usable-item slot of the battle HUD. During SETUP, LateUpdate copies the profile's
 * equipped item at ItemIndex every frame and recomputes how many the slot holds; during RUNNING it
 * only refreshes the bar and dimming from the slot's own Count. Get uses one item and Add returns
 * one, both optionally mirrored to the profile inventory. ForceEquip sets the slot directly, and
 * RemoveThis clears the slot in the profile and shifts later entries forward. The bar height is
 * always Count divided by _maxCount.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

using NDF;
using BriraVel;

public class ItemSlotController : MonoBehaviour {
	private int _count = 0;
	private int _maxCount = 0;
	
	public tk2dSprite		SpriteIcon;
	public tk2dClippedSprite	ItemAmountBar;
	public tk2dTextMesh		TextCount;
	public int				ItemIndex = 0;
	public GameObject		RemoveButton;
	
	/// <summary>
	/// When false, Get and Add change only the slot's Count and leave the profile inventory alone.
	/// </summary>
	[HideInInspector] public bool AlterInventory = true;

	public UsableItemType ItemType { get; private set; }
	
	public int Count {
		get {
			return _count;
		}
		set {
			_count = value;
			// The setter keeps the on-screen count in step with the stored value.
			TextCount.text = _count.ToString();
		}
	}
	
	void LateUpdate() {
		if(!GameController.Instance.IsInitialized || !Profile.Loaded) return;
		
		if(GameController.Instance.GameState == GameController.State.SETUP) {
			Inventory inventory = Profile.GetInventory();

			// Re-read every frame during setup, so edits to the profile's equipped list show at
			// once.
			ItemType = inventory.EquippedItems[ItemIndex];
			
			if(ItemType == UsableItemType.NONE) {
				SetupDisable();
				return;
			}
			
			GetComponent<CircleCollider2D>().enabled = true;

			SpriteIcon.gameObject.SetActive(true);
			ItemAmountBar.gameObject.SetActive(true);
			RemoveButton.SetActive(true);
			
			int slotCapacity = DataManager.GetItemData(ItemType).MaxCarryAmount;
			int itemCount = inventory.GetItemCount(ItemType);
			
			// Prevent same item in both slot 1 and 2
			if(ItemIndex == 1 && inventory.EquippedItems[1] == ItemType && inventory.EquippedItems[0] == ItemType) 
			{
				// Slot 1 shows only what is left after slot 0's full carry; e.g. 7 owned with
				// capacity 5 leaves 2. With none owned, slot 0 is cleared instead.
				if(itemCount != 0)
				{
					itemCount = Mathf.Max(0, itemCount - slotCapacity);
				}
				else
				{
					inventory.EquippedItems[0] = UsableItemType.NONE;
				}
			}
			
			_maxCount = DataManager.GetItemData(ItemType).MaxCarryAmount;
			// Capped at one carry; e.g. 12 owned with capacity 5 shows 5.
			Count = Mathf.Min(itemCount, _maxCount);
		
			SpriteIcon.SetSprite(DataManager.GetUsableItemSpriteName(ItemType, true));
			ItemAmountBar.SetHeight((float)Count / _maxCount);
		}
		else if(GameController.Instance.GameState == GameController.State.RUNNING) {
			RemoveButton.SetActive(false);
			if(ItemType == UsableItemType.NONE) {
				SetupDisable();
				SpriteIcon.SetColor(new Color(1f, 1f, 1f, 0.5f));
			}
			else {
				ItemAmountBar.SetHeight((float)Count / _maxCount);
				// Half alpha marks a slot that has run empty during the battle.
				SpriteIcon.SetColor(Count == 0 ? new Color(1f, 1f, 1f, 0.5f) : Color.white);
			}
		}
	}
	
	public UsableItemType Get() {
		// Returns the type actually used, or NONE when nothing can be used; unlimited mode returns
		// the type without touching Count.
		if(ItemType == UsableItemType.NONE) 
			return UsableItemType.NONE;
			
		if(GameController.Instance.UnlimitedItems)
			return ItemType;
		
		if(Count > 0) {
			Count--;
			if(AlterInventory) {
				Profile.GetInventory().UseItem(ItemType);
			}
			return ItemType;
		}
		else {
			// In a debug build, with Left Shift held, an empty slot is refilled to a full carry and
			// the item is used again.
			if(UnityEngine.Debug.isDebugBuild && Input.GetKey(KeyCode.LeftShift)) {
				// Each Add also adds one to the inventory when AlterInventory is set, and then Get
				// runs again on the refilled count.
				for(int i = 0; i < DataManager.GetItemData(ItemType).MaxCarryAmount; i++)
					Add();
				
				return Get();
			}
		}
		return UsableItemType.NONE;
	}
	
	public void Add() {
		// Unlimited mode leaves Count and the inventory unchanged, matching Get.
		if(GameController.Instance.UnlimitedItems)
			return;
		
		Count++;
		if(AlterInventory) {
			Profile.GetInventory().AddItem(ItemType, 1);
		}
	}
	
	/// <summary>
	/// Sets type, count and capacity without reading the profile and activates the slot; NONE
	/// disables it instead. During SETUP, LateUpdate overwrites these values from the profile on
	/// the next frame.
	/// </summary>
	public void ForceEquip(UsableItemType itemType, int count)
	{
		if(itemType == UsableItemType.NONE) {
			SetupDisable();
			return;
		}
		
		GetComponent<CircleCollider2D>().enabled = true;

		ItemType = itemType;
		Count = count;
		_maxCount = DataManager.GetItemData(ItemType).MaxCarryAmount;
		
		SpriteIcon.gameObject.SetActive(true);
		SpriteIcon.SetSprite(DataManager.GetUsableItemSpriteName(ItemType, true));
		gameObject.SetActive(true);
		ItemAmountBar.gameObject.SetActive(true);
		ItemAmountBar.SetHeight((float)Count / _maxCount);
	}
	
	public void RemoveThis() {
		Inventory inventory = Profile.GetInventory();
		// Clears the slot, then shifts later entries forward: from [A,B,C], removing index 0 gives
		// [B,C,NONE], index 1 gives [A,C,NONE], and index 2 gives [A,B,NONE].
		inventory.EquippedItems[ItemIndex] = UsableItemType.NONE;
		
		if(ItemIndex == 1 && inventory.EquippedItems[ItemIndex+1] != UsableItemType.NONE) {
			inventory.EquippedItems[ItemIndex]		= inventory.EquippedItems[ItemIndex+1];
			inventory.EquippedItems[ItemIndex+1]	= UsableItemType.NONE;
		}
		else if(ItemIndex == 0 && inventory.EquippedItems[ItemIndex+1] != UsableItemType.NONE)
		{
			inventory.EquippedItems[ItemIndex]		= inventory.EquippedItems[ItemIndex+1];
			inventory.EquippedItems[ItemIndex+1]	= inventory.EquippedItems[ItemIndex+2];
			inventory.EquippedItems[ItemIndex+2]	= UsableItemType.NONE;
		}
		
		MasterAudio.PlaySound("GunEmpty");
	}

	/// <summary>
	/// Hides the icon, bar, count text and remove button, and turns off the CircleCollider2D.
	/// </summary>
	private void SetupDisable()
	{
		ItemAmountBar.gameObject.SetActive(false);
		SpriteIcon.gameObject.SetActive(false);
		TextCount.text = string.Empty;
		RemoveButton.SetActive(false);
		GetComponent<CircleCollider2D>().enabled = false;
	}
}
