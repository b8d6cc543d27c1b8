/*
 * Shows one battle screen at a time by turning the matching controller objects on and off. Awake
 * sorts the inspector-assigned controllers by their runtime class into a dictionary keyed by
 * screen type. Enable then looks up a screen there and activates it, optionally hiding all the
 * others. The shop methods pass a hide flag and an open call through to the shop singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeeklyChallengeEndGUIController : MonoBehaviour
{
	public tk2dTextMesh StatusText;
	public tk2dTextMesh DistanceText;

	public void Setup(string text, Color color)
	{
		StatusText.text = text;
		StatusText.color = color;
		int currentDistance = -1;
		DistanceText.text = currentDistance.ToString();
	}
}

public class GUIManager : MonoBehaviour
{
	public enum Type
	{
		NONE,
		BATTLE_INTRO,
		BATTLE_START,
		BATTLE_RUNNING,
		BATTLE_VICTORY,
		BATTLE_DEFEAT,
		PAUSE
	}

	public GUIControllerBase[] GUIControllers;

	/// <summary>
	/// One object can sit under several keys. The end screen object is stored under both
	/// BATTLE_VICTORY and BATTLE_DEFEAT.
	/// </summary>
	private readonly Dictionary<Type, GameObject> _guiControllers = new Dictionary<Type, GameObject>();

	public Camera Camera;

	/// <summary>
	/// These keep the arguments of the last Enable call. They start as NONE and false, so a first
	/// call of Enable(NONE, false) returns at once.
	/// </summary>
	private Type _lastType;
	private bool _lastDisable;

	void Awake()
	{
		if (GUIControllers.Length == 0)
		{
			return;
		}

		foreach (var g in GUIControllers)
		{
			if (g == null)
			{
				continue;
			}

			if (g is BattleGUIController)
			{
				// Dictionary.Add throws if the key is already present. A second controller of the
				// same class therefore stops Awake.
				_guiControllers.Add(Type.BATTLE_RUNNING, g.gameObject);
			}
			else if (g is EndGUIController)
			{
				_guiControllers.Add(Type.BATTLE_DEFEAT, g.gameObject);
				_guiControllers.Add(Type.BATTLE_VICTORY, g.gameObject);
			}
			else if (g is BattleSetupGUIController)
			{
				_guiControllers.Add(Type.BATTLE_START, g.gameObject);
			}
			else if (g is BattleIntroGUIController)
			{
				_guiControllers.Add(Type.BATTLE_INTRO, g.gameObject);
			}
			else if (g is BattlePauseGUIController)
			{
				_guiControllers.Add(Type.PAUSE, g.gameObject);
			}
			else
			{
				Debug.LogWarning("Found unknown GUIController: " + g.name);
			}
		}
	}

	public void Enable(Type type, bool disableOthers = true)
	{
		// A repeat of the previous call does nothing. A type with no registered object still
		// updates this state but changes no objects.
		if (_lastType == type && _lastDisable == disableOthers)
		{
			return;
		}

		_lastType = type;
		_lastDisable = disableOthers;

		GameObject controller;
		if (_guiControllers.TryGetValue(type, out controller))
		{
			if (disableOthers)
			{
				foreach (var g in _guiControllers.Values)
				{
					// Compare by object, not by key. Victory and defeat share one object, so
					// enabling one does not hide it through the other.
					if (g != controller)
					{
						if (g.activeSelf)
						{
							g.SetActive(false);
						}
					}
				}
			}

			if (!controller.activeInHierarchy)
			{
				controller.SetActive(true);
			}
		}
	}

	public void OpenCurrencyShop(bool hideBoosterShop = false)
	{
		GUIShopController.Instance.HideAnother = hideBoosterShop;
		GUIShopController.Instance.OnClick_OpenCurrencyShop();
	}

	public void OpenBoosterShop(bool hideHoneyShop)
	{
		GUIShopController.Instance.HideAnother = hideHoneyShop;
		GUIShopController.Instance.OnClick_OpenBoosterShop();
	}
}
