using UnityEngine;
using BriraVel.DataKeys;
using BriraVel.Scripting;

public class ShopSceneController : MonoBehaviour
{
	//The instance
	public static ShopSceneController Instance;
	
	//Determines the target shop (showing another shop)
	public enum TargetShopType { None, Treasure, Booster, WeaponUpgrade, DEFAULT }
	/// <summary>
	/// Static so another scene can pick the shop before this one is enabled. It is reset to None on
	/// disable.
	/// </summary>
	public static TargetShopType TargetShop;
	
	#region INSPECTOR_VARS
	[Space(10)]
	public Transform CurrencyUI;
	public tk2dTextMesh CurrencyText;
	public GameObject CurrencyButton;
	
	[Space(10)]
	public Transform BoosterUI;
	public tk2dTextMesh BoosterText;
	public GameObject BoosterButton;
	
	[Space(10)]
	public Transform WeaponUpgradeUI;
	public tk2dTextMesh WeaponText;
	public GameObject WeaponButton;
	
	// Style
	public Color SelectedShopColor = new Color(1f, 0.92f, 0.31f);
	
	// Camera
	public float MoveToShopTime = 0.4f;
	
	#endregion INSPECTOR_VARS
	
	private Vector3 _hideVelocity = Vector3.zero;
	
	private float _timer;
	
	private bool _switchShop = false;
	
	void OnEnable()
	{
		Instance = this;
		
		InGameShopManager.OnPurchaseFailed += OnPurchaseFailed;
		
		// Opens the shop requested by TargetShop. None falls back to Treasure.
		SwitchShops(TargetShop);
	}

	void OnDisable()
	{
		InGameShopManager.OnPurchaseFailed -= OnPurchaseFailed;
		
		TargetShop = TargetShopType.None;
	}
	
	/// <summary>
	/// Crystal items open the purchase validation error popup. Honey and booster items show the
	/// poverty popup with the given rate. Any other item gets no popup.
	/// </summary>
	void OnPurchaseFailed(InGameShopItems item, int poverty)
	{
		switch(item)
		{
			// Google Play verification went wrong
			case InGameShopItems.crystals_xxxxs:
			case InGameShopItems.crystals_xxxs:
			case InGameShopItems.crystals_xxs:
			case InGameShopItems.crystals_xs:
			case InGameShopItems.crystals_s:
			case InGameShopItems.crystals_m:
			case InGameShopItems.crystals_l:
			case InGameShopItems.crystals_xl:
				PopUpGUIController.Instance.Open("error_validating_purchase");
				break;
			
			// Poverty rate below 1
			case InGameShopItems.honey_xs:
			case InGameShopItems.honey_s:
			case InGameShopItems.honey_m:
			case InGameShopItems.honey_l:
			case InGameShopItems.honey_xl:
			case InGameShopItems.honey_xxl:
			case InGameShopItems.scythe_wheel_xs:
			case InGameShopItems.scythe_wheel_s:
			case InGameShopItems.scythe_wheel_m:
			case InGameShopItems.scythe_wheel_l:
			case InGameShopItems.wrecking_ball_xs:
			case InGameShopItems.wrecking_ball_s:
			case InGameShopItems.wrecking_ball_m:
			case InGameShopItems.wrecking_ball_l:
			case InGameShopItems.explosive_barrel_xs:
			case InGameShopItems.explosive_barrel_s:
			case InGameShopItems.explosive_barrel_m:
			case InGameShopItems.explosive_barrel_l:
				PovertyPopUp.Instance.SetPovertyRate(poverty, true, false);
				PopUpGUIController.Instance.Open("below_poverty_rate");
			break;
		}
	}
	
	//! Handles the switching of shops
	public void OnClick_SwapShop (tk2dUIItem item)
	{
		// Dispatches on the GameObject name, so renaming a button in the scene breaks the mapping.
		// Unknown names fall back to Treasure.
		switch(item.name)
		{
			
		case "TreasureShopButton":
			SwitchShops(TargetShopType.Treasure);
			break;
		
		case "BoosterShopButton":
			SwitchShops(TargetShopType.Booster);
			break;
			
		case "WeaponUpgradeShopButton":
			SwitchShops(TargetShopType.WeaponUpgrade);
			break;
			
		default:
			NDF.Debug.Log("Tried to open shop with invalid name: " + item.name, NDF.Debug.cat.GENERAL);
			SwitchShops(TargetShopType.Treasure);
			break;
		}
		
	}
	
	//! Swithes the game camera to display the new shop
	public void SwitchShops (TargetShopType newType)
	{
		TargetShop = newType;
		
		if(TargetShop == TargetShopType.None)
			TargetShop = TargetShopType.Treasure;
		
		UpdateButton(TargetShop);

		FocusTo(TargetShop);
	}
	
	//! Puts the camera into position to show the selected shop
	void FocusTo(TargetShopType targetShop)
	{
		// Cancel any tweening of the camera
		if(LeanTween.isTweening(Camera.main.gameObject))
		{
			LeanTween.cancel(Camera.main.gameObject);
		}
		
		// Move camera to the target shop
		switch(targetShop)
		{
			case TargetShopType.None:
			case TargetShopType.Treasure:
			default:
				LeanTween.move(Camera.main.gameObject, CurrencyUI.position, MoveToShopTime);
				
				break;
			
			case TargetShopType.Booster:
				LeanTween.move(Camera.main.gameObject, BoosterUI.position, MoveToShopTime);
				break;
				
			case TargetShopType.WeaponUpgrade:
				LeanTween.move(Camera.main.gameObject, WeaponUpgradeUI.position, MoveToShopTime);
				break;
		}
	}
	
	//! Turns on or off shop panels that are hidden and updates the button ui
	void UpdateButton(TargetShopType targetShop)
	{
		// If not showing select panel then show the select panel else hide it
		CurrencyButton.SetActive(targetShop != TargetShopType.Treasure);
		CurrencyText.color = targetShop == TargetShopType.Treasure ? SelectedShopColor : Color.white;
		
		// If not shopping select panel then show the select panel else hide it
		BoosterButton.SetActive(targetShop != TargetShopType.Booster);
		BoosterText.color = targetShop == TargetShopType.Booster ? SelectedShopColor : Color.white;
		
		// If not shopping select panel then show the select panel else hide it
		WeaponButton.SetActive(targetShop != TargetShopType.WeaponUpgrade);
		WeaponText.color = targetShop == TargetShopType.WeaponUpgrade ? SelectedShopColor : Color.white;
	}
	
}
