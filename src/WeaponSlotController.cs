/*
 * Drives one weapon slot on the battle HUD. In the SETUP state, each LateUpdate re-reads this
 * slot's loadout entry and calls Equip, which may show a remove button. RemoveThis clears that
 * entry, and the next frame's Equip empties the slot. In the RUNNING state, it refreshes the
 * selection tint, the ammo text and the clip and charge bars. It disables itself when it holds no
 * weapon. ActivateThis asks the player's weapon controller to switch to this slot's weapon.
 */
using UnityEngine;
using BriraVel;

public class WeaponSlotController : MonoBehaviour
{
	public tk2dSprite Background;
	public tk2dSprite ClipBackground;
	public tk2dClippedSprite ClipAmmo;
	public tk2dClippedSprite ClipChargeOverlay;
	public tk2dSprite WeaponIcon;
	public GameObject MeleeIcon;
	public tk2dTextMesh TextAmmo;
	public GameObject RemoveButton;

	public float OutOfAmmoAlpha;
	public Color ReloadColor;
	public int WeaponIndex;

	private Color _availableColor;
	/// <summary>
	/// Starts at -1 so the first RUNNING frame writes the ammo text for any real round count.
	/// </summary>
	private int _roundsInClip = -1;
	/// <summary>
	/// Holds the previous frame's selection, so PopEffect fires only when the slot becomes
	/// selected.
	/// </summary>
	private bool _wasSelected;

	public WeaponBase Weapon { get; private set; }

	public bool IsSelected
	{
		get { return (Weapon == GameController.Instance.Player.WeaponController.CurrentWeapon) && (Weapon.Stats.GetWeaponType() != WeaponType.NONE);}
	}

	void Awake()
	{
		_availableColor = TextAmmo.color;
	}

	void LateUpdate()
	{
		// Nothing updates until the game is initialized and the profile is loaded.
		if (!GameController.Instance.IsInitialized || !Profile.Loaded)
		{
			return;
		}

		var selected = IsSelected;

		if (selected)
		{
			if (!_wasSelected)
			{
				PopEffect();
				_wasSelected = true;
			}
		}
		else
		{
			_wasSelected = false;
		}

		if (GameController.Instance.GameState == GameController.State.SETUP)
		{
			// A WeaponIndex of -1 marks a slot that always shows the melee weapon instead of reading
			// the loadout.
			var type = (WeaponIndex == -1) ? WeaponType.MELEE : Profile.GetInventory().EquippedWeapons[WeaponIndex];
			Equip(GameController.Instance.Player.WeaponController.GetWeaponByType(type), true);

			// Guarantee that first slot has gun when inventory is empty
			var inventory = Profile.GetInventory();
			// This moves the second entry forward when the first is empty. For example, [NONE,
			// PISTOL] becomes [PISTOL, NONE]. It runs after this frame's Equip, so slot 0 shows
			// the moved weapon on the next frame.
			if (WeaponIndex == 0 && inventory.EquippedWeapons[WeaponIndex] == WeaponType.NONE)
			{
				inventory.EquippedWeapons[WeaponIndex] = inventory.EquippedWeapons[WeaponIndex + 1];
				inventory.EquippedWeapons[WeaponIndex + 1] = WeaponType.NONE;
			}
		}
		else if (GameController.Instance.GameState == GameController.State.RUNNING)
		{
			if (Weapon == null || Weapon.Stats.GetWeaponType() == WeaponType.NONE)
			{
				// Turning the component off stops LateUpdate until Equip sets enabled back to
				// true.
				enabled = false;
				SetupDisable();
				return;
			}

			if (RemoveButton.gameObject.activeSelf)
			{
				RemoveButton.SetActive(false);
			}

			if (!ClipBackground.gameObject.activeSelf)
			{
				ClipBackground.gameObject.SetActive(true);
			}

			// The selected slot is fully opaque and other slots are drawn at half alpha.
			Background.SetColor(selected ? Color.white : new Color(1f, 1f, 1f, 0.5f));

			if (!Weapon.IsAvailable)
			{
				TextAmmo.color = ReloadColor;
				WeaponIcon.color = new Color(1f, 1f, 1f, OutOfAmmoAlpha);
			}
			else
			{
				TextAmmo.color = _availableColor;
				WeaponIcon.color = Color.white;
			}

			// The text is rewritten only when the count changes.
			if (Weapon.RoundsInClip != _roundsInClip)
			{
				_roundsInClip = Weapon.RoundsInClip;
				TextAmmo.text = Weapon.RoundsInClip.ToString();
			}

			// The bar width is the clip fill fraction. For example, 3 of 12 rounds gives 0.25.
			var magazineProgress = (float)(Weapon.RoundsInClip) / Weapon.MaxRoundsInClip;
			ClipAmmo.SetWidth(magazineProgress, 0.01f);
			ClipChargeOverlay.SetWidth(Weapon.ChargeProgress, 0.01f);
		}
	}

	public void Equip(WeaponBase weapon, bool canShowRemoveButton = false)
	{
		// Re-enables the component in case the RUNNING branch switched it off. The clip background
		// stays hidden until a RUNNING frame shows it.
		enabled = true;

		ClipBackground.gameObject.SetActive(false);
		Weapon = weapon;

		// A missing weapon or a NONE-type weapon leaves the slot empty.
		if (weapon == null || Weapon.Stats.GetWeaponType() == WeaponType.NONE)
		{
			Weapon = null;
			SetupDisable();
			return;
		}

		TextAmmo.gameObject.SetActive(true);
		WeaponIcon.gameObject.SetActive(true);

		WeaponIcon.SetSprite(Weapon.Stats.GetSpriteName());

		Background.color = Color.white;

		// Melee weapons never offer the remove button.
		if (Weapon.IsMelee)
		{
			RemoveButton.SetActive(false);
			MeleeIcon.gameObject.SetActive(true);
		}
		else
		{
			RemoveButton.SetActive(canShowRemoveButton);
			MeleeIcon.gameObject.SetActive(false);
		}

		TextAmmo.text = Weapon.RoundsInClip.ToString();

		gameObject.SetActive(true);
	}

	public void ActivateThis()
	{
		if (GameController.Instance.GameState != GameController.State.RUNNING || IsSelected || Weapon == null || Weapon.Stats.GetWeaponType() == WeaponType.NONE)
		{
			return;
		}

		var result = GameController.Instance.Player.WeaponController.ActivateWeapon(Weapon.Stats.GetWeaponType());

		DarkTonic.MasterAudio.MasterAudio.PlaySound(result ? "GunReload" : "GunEmpty");

		// Marking the slot selected here keeps LateUpdate from popping again. The pop plays only
		// when the switch succeeded.
		_wasSelected = true;

		if (result)
		{
			PopEffect();
		}
	}

	public void RemoveThis()
	{
		DarkTonic.MasterAudio.MasterAudio.PlaySound("GunEmpty");

		var inventory = Profile.GetInventory();
		// Only the loadout changes here. The next SETUP LateUpdate calls Equip with NONE, which
		// clears the slot.
		inventory.EquippedWeapons[WeaponIndex] = WeaponType.NONE;
	}

	void PopEffect()
	{
		// Skips the effect while a tween is running, so pops never stack. The icon scales to 1.8
		// over 0.125 seconds and then returns once.
		if (!LeanTween.isTweening(WeaponIcon.gameObject))
		{
			LeanTween.scale(WeaponIcon.gameObject, Vector3.one * 1.8f, 0.125f).setLoopPingPong(1);
		}
	}

	void SetupDisable()
	{
		ClipBackground.gameObject.SetActive(false);

		MeleeIcon.gameObject.SetActive(false);
		WeaponIcon.gameObject.SetActive(false);
		TextAmmo.gameObject.SetActive(false);
		// An empty slot keeps its background at quarter alpha.
		Background.color = new Color(1f, 1f, 1f, 0.25f);

		RemoveButton.SetActive(false);
	}
}
