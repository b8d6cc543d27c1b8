// The Battle scene: the GameController with the player (bees on the left), the fly and item
// spawners, the end zone, the background, the battle systems, the GUI screens GUIManager switches
// (on a GUI camera off to the side) and the battle's popups.
using UnityEngine;
using Popup = Common.Popup;

/// <summary>
/// Builds the battle scene from Build calls: every root it makes stays inactive until the caller
/// runs Build.ActivateRoots, which wakes them in the order they were created. Make creates the
/// cameras and shared managers, then the battlefield (player, spawners, end zone, background,
/// announcer), then the GUI screens and popups, and builds the GameController last. Building it
/// last means its GUIManager and GameController setters can receive the components made earlier.
/// Screen, Booster and Weapon are helpers that place one hidden screen or one dock slot with its
/// click wiring.
/// </summary>
public static class Battle
{
	/// <summary>Where the GUI camera looks: the battlefield's origin too, as the sniper's zoom
	/// (GUI point / zoom factor as the main camera's target) takes GUI and world points as one.</summary>
	public static readonly Vector3 GUIOrigin = Vector3.zero;

	public static void Make()
	{
		Camera main = Common.MainCamera(Vector3.zero, true);
		main.orthographicSize = 6;
		// The shaker sits on the main camera's object and is later handed to GameController as its
		// only camera shaker.
		CameraShaker shaker = Build.Add<CameraShaker>(main.gameObject);

		// With GUIOrigin at zero and the main camera's child at local z -10, both cameras centre
		// on the world origin at the same depth.
		GameObject guiRig = Build.Root("GUICamera", GUIOrigin + new Vector3(0, 0, -10));
		guiRig.tag = "GUICamera";
		// Camera belongs to the engine's assembly, so Build skips the defaults and blank children
		// and only this setter runs.
		Camera guiCamera = Build.Add<Camera>(guiRig, c =>
		{
			c.orthographic = true;
			c.orthographicSize = 6;
		});

		Common.Managers();
		Build.Add<ComboSystem>(Build.Root("ComboSystem"));

		GameObject bb = Build.Root("BriraVelSystem", GUIOrigin + new Vector3(0, 5, 0));
		var bbSystem = Build.Add<BriraVelSystem>(bb);
		// Clickable puts a tk2dUIItem on the object behind LaunchBBButton, so a tap sends
		// ActivateBriraVel to the BriraVelSystem object.
		Build.Clickable(bbSystem.LaunchBBButton, bb, "ActivateBriraVel");

		// the battlefield
		GameObject player = Build.Root("Player", new Vector3(-6, 0, 0));
		var playerCore = Build.Add<PlayerCore>(player, p =>
		{
			p.TapMask = Layers.Mask(Layers.Item, Layers.Bee, Layers.Fly);
			p.GUITapMask = Layers.Mask(Layers.GUI);
			p.BeeSpawnScale = 5;
		});

		GameObject spawner = Build.Root("FlySpawner", new Vector3(11, 0, 0));
		// The spawner's trigger is a 2 by 12 box at x 11, at the right edge of the field.
		var flySpawner = Build.Add<FlySpawner>(spawner, f => f.VerticalScale = 4.5f);
		var spawnZone = spawner.AddComponent<BoxCollider2D>();
		spawnZone.size = new Vector2(2, 12);
		spawnZone.isTrigger = true;

		GameObject items = Build.Root("ItemSpawner", new Vector3(0, -7, 0));
		var itemSpawner = Build.Add<ItemSpawner>(items, i =>
		{
			i.HorizontalScale = 6;
			i.VelocityBase = 2.5f; // a launch of (bias + a unit circle) x 5 up from below the screen to about its middle
			i.OffsetModifier = 1;
		});

		GameObject endZone = Build.Root("EndZone", new Vector3(-11, 0, 0));
		// The end zone is a 2 by 14 trigger at x -11, tagged Player; it mirrors the spawner on the
		// left.
		endZone.tag = "Player";
		var end = endZone.AddComponent<BoxCollider2D>();
		end.size = new Vector2(2, 14);
		end.isTrigger = true;

		// the shared particle system ParticleSystemManager plays by name
		Build.Add<ParticleSystem>(Build.Root("FlyHurt"));

		var background = Build.Add<BackgroundController>(Build.Root("Background"), b => b.CameraSpeed = 2);
		// the texts sit under the Root that the announcer shows and hides
		var announcer = Build.Add<AnnouncementController>(Build.Root("Announcer"), a =>
		{
			// References set here are not null when Build fills empty references afterwards, so
			// both texts stay under Root rather than getting blank children.
			a.Root = Build.Child(a.gameObject, "Root");
			a.TextAnnouncement = Build.Child<tk2dTextMesh>(a.Root, "TextAnnouncement");
			a.TextInfo = Build.Child<tk2dTextMesh>(a.Root, "TextInfo");
		});

		// the GUI screens
		GameObject gui = Build.Root("GUI", GUIOrigin);
		// Screen leaves each GUI screen inactive under the GUI root.
		var hud = Screen<BattleGUIController>(gui, "BattleGUI");
		Build.Button(hud.gameObject, "PauseButton", hud.gameObject, "PausePressed", new Vector3(8, 5, 0));
		Build.Button(hud.gameObject, "TreasureButton", hud.gameObject, "OnClick_OpenCurrencyShop", new Vector3(6, 5, 0));
		var weaponSlots = new WeaponSlotController[3];
		var itemSlots = new ItemSlotController[3];
		for (int i = 0; i < 3; i++)
		{
			// the first slot is the melee weapon's (-1); the others show the two equipped weapons
			int index = i - 1;
			// index is i - 1, so slots 0, 1 and 2 get weapon indexes -1, 0 and 1 and sit at x -7,
			// -5 and -3.
			var slot = weaponSlots[i] = Build.Child<WeaponSlotController>(hud.gameObject, "WeaponSlot" + i, s => s.WeaponIndex = index);
			slot.transform.localPosition = new Vector3(-7 + 2 * i, -5, 0);
			Build.Clickable(slot.gameObject, slot.gameObject, "ActivateThis");
			Build.Clickable(slot.RemoveButton, slot.gameObject, "RemoveThis");
		}
		for (int i = 0; i < 3; i++)
		{
			int index = i;
			var slot = itemSlots[i] = Build.Child<ItemSlotController>(hud.gameObject, "ItemSlot" + i, s => s.ItemIndex = index);
			slot.transform.localPosition = new Vector3(3 + 2 * i, -5, 0);
			// Item slots are put on the GUI layer, the layer named in the player's GUITapMask
			// above, and each gets a 2D circle of radius 0.8; they sit at x 3, 5 and 7.
			slot.gameObject.layer = Layers.GUI;
			slot.gameObject.AddComponent<CircleCollider2D>().radius = 0.8f;
			Build.Clickable(slot.RemoveButton, slot.gameObject, "RemoveThis");
		}
		Build.Child<BeePoolIndicatorController>(hud.gameObject, "BeePool");
		Build.Child<BoostIndicatorController>(hud.gameObject, "Boosts");

		// the first battle's lesson and the new-fly introduction
		Build.Add<BattleTutorialIntro>(Build.Root("BattleTutorialIntro"), t =>
		{
			// Both slot arrays are already full here because the two loops above ran first.
			t.ItemSlot0 = itemSlots[0];
			t.ItemSlot1 = itemSlots[1];
			t.ItemSlot2 = itemSlots[2];
			t.WeaponSlot0 = weaponSlots[0];
			t.WeaponSlot1 = weaponSlots[1];
			t.WeaponSlot2 = weaponSlots[2];
		});
		var flyIntro = Build.Child<FlyIntroGUIController>(gui, "FlyIntroGUI");
		// The fly intro GUI starts hidden and is only handed to FlyIntroController.
		flyIntro.gameObject.SetActive(false);
		Build.Add<FlyIntroController>(Build.Root("FlyIntro", new Vector3(4, -6, 0)), f => f.FlyIntroGUIController = flyIntro);

		var setup = Screen<BattleSetupGUIController>(gui, "BattleSetupGUI");
		Build.Button(setup.gameObject, "PlayButton", setup.gameObject, "OnClick_Play", new Vector3(6, -4, 0));
		Build.Button(setup.gameObject, "BoosterShopButton", setup.gameObject, "OnClick_OpenBoosterShop", new Vector3(6, 4, 0));
		Build.Button(setup.gameObject, "CurrencyShopButton", setup.gameObject, "OnClick_OpenCurrencyShop", new Vector3(4, 4, 0));
		Build.Clickable(setup.BriraVelAdButton, setup.gameObject, "OnClick_WatchBriraVelAd");
		// Booster slots land at x -6, -4, -2 on y -4 and weapon slots at x -4, -2, 0 on y 0. The
		// third weapon slot is built but given to no dock field.
		var dock = Build.Child<TutorialControllerWeaponDock>(setup.gameObject, "WeaponDock", t =>
		{
			t.Item0 = Booster(setup.gameObject, 0, UsableItemType.EXPLOSIVE_BARREL);
			t.Item1 = Booster(setup.gameObject, 1, UsableItemType.SCYTHE_WHEEL);
			t.Item2 = Booster(setup.gameObject, 2, UsableItemType.WRECKING_BALL);
			t.Weapon1 = Weapon(setup.gameObject, 1, WeaponType.AUTOMATIC);
			t.Weapon2 = Weapon(setup.gameObject, 2, WeaponType.PENETRATING);
			Weapon(setup.gameObject, 3, WeaponType.EXPLOSIVE);
		});
		setup.TutorialWD = dock;

		var endScreen = Screen<EndGUIController>(gui, "EndGUI", e => e.RootDisplayDelay = 1.5f);
		Build.Button(endScreen.gameObject, "RestartButton", endScreen.gameObject, "Restart", new Vector3(-3, -4, 0));
		Build.Button(endScreen.gameObject, "ContinueButton", endScreen.gameObject, "Continue", new Vector3(3, -4, 0));
		Build.Clickable(endScreen.AdButtonDoubleHoney, endScreen.gameObject, "OnClick_VideoDoubleHoney");
		Build.Button(endScreen.gameObject, "ChallengeInfoButton", endScreen.gameObject, "OnClick_OpenChallengeInfo", new Vector3(0, -4, 0));
		var fb = Build.Child<EndScreenFacebookButton>(endScreen.NotAuthedObjects, "EndFacebookButton");
		Build.Clickable(fb.gameObject, fb.gameObject, "OnClick_Facebook");
		var board = Build.Child<WeeklyChallengeScoreDisplayController>(endScreen.ScoreList, "Leaderboard");
		endScreen.SelectableTabs = Meta.Tabs<SelectableTabController>(endScreen.ScoreList, "ScoreTabs", board);

		// popups (the pause screen is the "pause" popup's content)
		BattlePauseGUIController pause = null;
		// The panel sits 5 units in front of the GUI origin. Each popup's fill runs inside this
		// call, so pause is set before GUIManager is built below.
		Common.PopUps(GUIOrigin + new Vector3(0, 0, -5),
			new Popup("pause", go =>
			{
				pause = Build.Add<BattlePauseGUIController>(go);
				Build.Clickable(pause.RestartButton.gameObject, go, "Restart");
				Build.Clickable(pause.ExitButton.gameObject, go, "GoToMap");
				Build.Button(go, "ResumeButton", go, "Resume");
			}),
			new Popup("rescue_gui", go =>
			{
				// The data setter sets HideMainCloseButton on this popup's PopUpData.
				var rescue = Build.Add<RescueGUIController>(go, r => r.BottomDisplayDelay = 1f);
				Build.Button(go, "RescueButton", go, "OnClick_Rescue");
				Build.Clickable(rescue.VideoRescueButton, go, "OnClick_VideoRescue");
				Build.Button(go, "RescueQuitButton", go, "OnClick_Quit");
			}, d => d.HideMainCloseButton = true),
			new Popup("weekly_challenge_wave_select", go =>
			{
				Build.Add<WeeklyChallengeWaveSelect>(go);
				Build.Button(go, "StartWaveButton", go, "OnClick_StartGame");
				Build.Button(go, "PreviousCheckpointButton", go, "OnClick_StartGame_CPPrevious");
				Build.Button(go, "CurrentCheckpointButton", go, "OnClick_StartGame_CPCurrent");
			}),
			Popups.Quit(),
			Popups.Poverty(),
			Popups.Shop(),
			Popups.Plain("challenges"),
			// The rescue's mini shop: the crystal packs and the crystals-for-video offer.
			new Popup("crystal_shop", go =>
			{
				// Each of the five crystal offers becomes one CurrencyShopItem child of the popup.
				foreach (InGameShopItems type in new[] { InGameShopItems.crystals_xs, InGameShopItems.crystals_s, InGameShopItems.crystals_m, InGameShopItems.crystals_l, InGameShopItems.crystals_video })
					Shop.Item<CurrencyShopItem>(go, type);
			}));

		GameObject game = Build.Root("GameController");
		Build.Add<GUIManager>(game, g =>
		{
			g.Camera = guiCamera;
			// pause here is the component built by the pause popup's fill, not a screen under the
			// GUI root.
			g.GUIControllers = new GUIControllerBase[] { hud, endScreen, setup, pause };
		});
		Build.Add<GameController>(game, g =>
		{
			g.Player = playerCore;
			g.FlySpawner = flySpawner;
			g.ItemSpawner = itemSpawner;
			g.Announcer = announcer;
			g.BGController = background;
			g.CameraShakers = new[] { shaker };
		});
		// The pool root is created after the PoolingSystem root from Managers, so it wakes later
		// in ActivateRoots.
		Build.Add<BattleScenePool>(Build.Root("ScenePool"));
	}

	/// <summary>A GUI screen GUIManager shows and hides; it starts hidden.</summary>
	static T Screen<T>(GameObject gui, string name, System.Action<T> set = null) where T : Component
	{
		// The screen object is deactivated before its component is added, so that component does
		// not wake when Build adds it.
		GameObject go = Build.Child(gui, name);
		go.SetActive(false);
		return Build.Add(go, set);
	}

	static WDBoosterSlot Booster(GameObject parent, int index, UsableItemType type)
	{
		// Booster slots are named by index and equip through their own Equip on click.
		var slot = Build.Child<WDBoosterSlot>(parent, "BoosterSlot" + index, s => s.ItemType = type);
		slot.transform.localPosition = new Vector3(-6 + 2 * index, -4, 0);
		Build.Clickable(slot.gameObject, slot.gameObject, "Equip");
		return slot;
	}

	static WDWeaponSlot Weapon(GameObject parent, int index, WeaponType type)
	{
		// Each weapon slot gets a click that calls Equip and an upgrade button one unit above it.
		var slot = Build.Child<WDWeaponSlot>(parent, "WeaponDockSlot" + index, s => s.Type = type);
		slot.transform.localPosition = new Vector3(-6 + 2 * index, 0, 0);
		Build.Clickable(slot.gameObject, slot.gameObject, "Equip");
		Build.Button(slot.gameObject, "UpgradeButton" + index, slot.gameObject, "OnClick_UpgradeWeapon", new Vector3(0, 1, 0));
		return slot;
	}
}

/// <summary>
/// Fills the pools the code only takes from (PoolType.DEFAULT), as the battle scene did: the melee
/// weapon's charge ring.
/// </summary>
public class BattleScenePool : MonoBehaviour
{
	void Awake()
	{
		// One instance of the charge ring prefab path is prepared in the shared pool.
		PoolingSystem.Instance.Prepare("Battle/TapChargeIndicator", 1);
	}
}
