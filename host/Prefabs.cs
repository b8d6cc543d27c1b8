// The Resources paths the code loads, each a prefab built in code with blank art: the components,
// serialized fields, layers and colliders the scripts read.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Layer numbers that every prefab below is put on. Mask turns them into the bit masks that the
/// scripts' mask fields take, so changing a number here moves both the objects and the masks that
/// find them.
/// </summary>
public static class Layers
{
	public const int Bee = 8, Fly = 9, Projectile = 10, BeeProjectile = 11, Item = 12, GUI = 13;

	/// <summary>
	/// RegisterAll calls this first, so the names exist before any prefab is put on these layers.
	/// </summary>
	public static void Name()
	{
		LayerMask.SetLayerName(Bee, "Bee");
		LayerMask.SetLayerName(Fly, "Fly");
		LayerMask.SetLayerName(Projectile, "Projectile");
		LayerMask.SetLayerName(BeeProjectile, "BeeProjectile");
		LayerMask.SetLayerName(Item, "Item");
		LayerMask.SetLayerName(GUI, "GUI");
	}

	/// <summary>
	/// Sets one bit per listed layer. Mask(Fly, Projectile) is 1 &lt;&lt; 9 | 1 &lt;&lt; 10 = 512 +
	/// 1024 = 1536, and no arguments give 0, a mask that matches nothing. A layer listed twice sets
	/// the same bit again, so duplicates change nothing. The int converts implicitly to LayerMask
	/// on return.
	/// </summary>
	public static LayerMask Mask(params int[] layers)
	{
		int m = 0;
		foreach (int l in layers)
			m |= 1 << l;
		return m;
	}
}

public static class Prefabs
{
	/// <summary>
	/// Registers one resource path with a factory. build does not run here but inside the lambda
	/// handed to EngineHost.MakeAsset, so a prefab's parts are made when that asset is made. The
	/// object is named after the last path segment: 'Battle/Bee_2' gives 'Bee_2', and a path with
	/// no slash keeps its whole text, since LastIndexOf returns -1 and -1 + 1 is 0.
	/// </summary>
	static void P(string path, Action<GameObject> build)
	{
		string name = path.Substring(path.LastIndexOf('/') + 1);
		EngineHost.RegisterResource(path, () => EngineHost.MakeAsset(() =>
		{
			var go = new GameObject(name);
			build(go);
			return go;
		}));
	}

	/// <summary>A pooled piece of art that goes back to its pool after a while.</summary>
	static void Effect(string path, float release = 1f)
	{
		P(path, go =>
		{
			Build.Add<tk2dSprite>(go);
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = release);
		});
	}

	/// <summary>
	/// The layer decides which of the masks below can find the object.
	/// </summary>
	static void Sprite(GameObject go, int layer)
	{
		go.layer = layer;
		Build.Add<tk2dSprite>(go);
	}

	/// <summary>
	/// Sets the radius in the object's local units and whether the collider is a trigger, which
	/// reports overlaps without blocking. The bees and their shots use solid circles; everything
	/// else uses triggers.
	/// </summary>
	static void Circle(GameObject go, float radius, bool trigger)
	{
		var c = go.GetComponent<CircleCollider2D>() ?? go.AddComponent<CircleCollider2D>();
		c.radius = radius;
		c.isTrigger = trigger;
	}

	/// <summary>
	/// The cast in the configure step needs every type in _flies to derive from FlyBase, or it
	/// throws when the asset is made.
	/// </summary>
	static void Fly(string path, string flyType, Type type)
	{
		P(path, go =>
		{
			Sprite(go, Layers.Fly);
			Circle(go, 0.5f, true);
			Build.Add<AIWanderer>(go);
			// The fly's own component is added before FlyParts runs, because FlyParts fetches it
			// with GetComponent, e.g. FlyBomber for 'fly_bomber'.
			Build.Add(go, type, c =>
			{
				var f = (FlyBase)c;
				f.FlyType = flyType;
				// Corpses hit the Fly layer only, mask 1 << 9 = 512.
				f.CorpseHitMask = Layers.Mask(Layers.Fly);
				f.CorpseHitSphereRadius = 1f;
				f.SplatRadius = 1f;
				f.SplatPieceCountRange = new Vector2(2, 4);
				f.HealthBarOffset = new Vector3(0, 0.8f, 0);
			});
			Build.Add<Health>(go);
			FlyParts(go, flyType);
			Build.Add<PoolAnchor>(go);
		});
	}

	/// <summary>
	/// The ground flies' (diver, monster, ricochet) ground above GameController.GroundLevel (-10): the
	/// bottom of the band the flies are held in (-4.5), where they land between their jumps.
	/// </summary>
	const float GroundFliesOffset = 5.5f;

	/// <summary>
	/// What some kinds of fly add: the AI parts they look up, the prefabs they spawn and their
	/// tuning fields (a value a prefab would give, where the code's default of 0 stops the behaviour).
	/// </summary>
	static void FlyParts(GameObject go, string flyType)
	{
		// Kinds with no case here, such as fly_cyborg or fly_mad, get only what Fly gives every
		// fly. Each case fetches the component Fly just added for its key, so a case must name the
		// type that _flies maps that key to.
		switch (flyType)
		{
			case "fly_bomber":
				var bomber = go.GetComponent<FlyBomber>();
				bomber.BombPrefab = "Enemies/Projectiles/Bomb";
				bomber.BombAttachOffset = new Vector3(0, -0.6f, 0);
				bomber.DestinationOffsetX = 4;
				// Bombing looks for the Bee layer only, mask 1 << 8 = 256.
				bomber.BombingMask = Layers.Mask(Layers.Bee);
				break;
			case "fly_boom":
			// fly_boom falls through to share this line with fly_speeder; both explode within 2
			// units against the Bee layer.
			case "fly_speeder": Build.Add<AIExploder>(go, e => { e.Range = 2f; e.TargetMask = Layers.Mask(Layers.Bee); }); break;
			case "fly_colonel":
				var colonel = go.GetComponent<FlyColonel>();
				colonel.ClonePrefab = "Enemies/FlySoldier";
				colonel.WaveTime = 2;
				colonel.WaveLength = 2;
				colonel.WaveAmplitude = 2;
				colonel.SpawnWait = 1;
				colonel.MaxChargeDistance = 3;
				colonel.CanSpawnClones = true;
				colonel.CloneBurstVelocity = 6;
				break;
			case "fly_diver":
				var diver = go.GetComponent<FlyDiver>();
				diver.DivingDepthOffset = GroundFliesOffset;
				diver.MinJumpVelocity = 12;
				diver.MaxJumpVelocity = 15;
				diver.HorizontalJumpVelocityModifier = 3;
				diver.DamageThreshold = 50;
				diver.DivingTimeInSeconds = 1.5f;
				diver.MinShotDelayInSeconds = 0.1f;
				diver.MaxShotDelayInSeconds = 0.3f;
				diver.ShotsToShoot = 3;
				break;
			case "fly_gas":
				var gas = go.GetComponent<FlyGas>();
				gas.GasInterval = 2;
				gas.GasIntervalVariance = 0.5f;
				break;
			case "fly_marine":
				var marine = go.GetComponent<FlyMarine>();
				// Two anchors and two hatches. i = 0 puts the anchor at x = -0.5 and i = 1 at x =
				// 0.5, one on each side of the centre, both at y = 0.5.
				for (int i = 0; i < 2; i++)
				{
					marine.MarineFlyanchors.Add(Build.Child(go, "MarinerAnchor" + i, new Vector3(-0.5f + i, 0.5f, 0)).transform);
					marine.Hatches.Add(Build.Child<FlyMarineHatch>(go, "Hatch" + i, h => h.OpeningSpeed = 2));
				}
				marine.HatchOpenMinInterval = 1;
				marine.HatchOpenMaxInterval = 2;
				marine.HatchClosedMinInterval = 1;
				marine.HatchClosedMaxInterval = 2;
				marine.TorpedoInterval = 3;
				break;
			case "fly_messy":
				Advancer(go);
				go.GetComponent<FlyMessy>().SpawnPrefab = "Enemies/FlyParasite";
				break;
			case "fly_missile":
				Build.Add<AIBeeTargeter>(go);
				var missile = go.GetComponent<FlyMissile>();
				missile.ProjectilePrefab = "Enemies/Projectiles/Missile";
				// Centre (5, 0) with size (6, 8) spans x 2 to 8 and y -4 to 4.
				missile.MovementBounds = new Bounds(new Vector3(5, 0, 0), new Vector3(6, 8, 0));
				missile.MovementSmoothTime = 1;
				missile.RelocateInterval = 3;
				missile.TargetToFireTime = 0.5f;
				break;
			case "fly_monster":
				var monster = go.GetComponent<FlyMonster>();
				monster.GroundLevelOffset = GroundFliesOffset;
				monster.JumpVelocity = 8;
				monster.JumpInterval = 2;
				break;
			case "fly_red": Advancer(go); break;
			case "fly_ricochet":
				var ricochet = go.GetComponent<FlyRicochet>();
				ricochet.RicochetRotDegreesPerSecond = 360;
				ricochet.FloatingModifier = 1;
				ricochet.GroundBoundOffset = GroundFliesOffset;
				ricochet.SideBoundOffset = 1;
				ricochet.UpperBoundOffset = 1;
				ricochet.GroundedTimeInSeconds = 1;
				ricochet.JumpingPower = 10;
				ricochet.DamageThreshold = 30;
				ricochet.MaxRicochetSpeedX = 10;
				ricochet.MaxRicochetSpeedY = 10;
				break;
			case "fly_sergeant":
				// lobs grenades at the bees
				Build.Add<GrenadeSpawner>(go, g =>
				{
					// Negative x velocities, -9 to -6, send the grenades toward -x, with an upward
					// push of 3 to 6.
					g.VelXRange = new Vector2(-9, -6);
					g.VelYRange = new Vector2(3, 6);
				});
				break;
			case "fly_shark":
				var shark = go.GetComponent<FlyShark>();
				// Keys run from value 3 at time 0 down to value 1 at time 1.
				shark.DashspeedFalloff = new AnimationCurve(new Keyframe(0, 3), new Keyframe(1, 1));
				shark.FalloffSeconds = 1;
				break;
			case "fly_siren":
				var siren = go.GetComponent<FlySiren>();
				// Centre (4, 0) with size (4, 6) spans x 2 to 6 and y -3 to 3.
				siren.IdleAreaBounds = new Bounds(new Vector3(4, 0, 0), new Vector3(4, 6, 0));
				siren.ArrivalTime = 2;
				break;
		}
	}

	/// <summary>
	/// The advancing flies move left from where they spawn, at most MaxAdvanceDistance.
	/// </summary>
	static void Advancer(GameObject go)
	{
		// Shared by fly_messy and fly_red.
		Build.Add<AIAdvancer>(go, a => a.MaxAdvanceDistance = 8);
	}

	/// <summary>
	/// more runs after T is added, so it can reach T's component, and before the collider and pool
	/// anchor. The sprite is picked by the object's name, the last path segment, e.g.
	/// 'ItemHealthPack' for 'Items/ItemHealthPack'.
	/// </summary>
	static void Item<T>(string path, Action<GameObject> more = null) where T : ItemBase
	{
		P(path, go =>
		{
			Sprite(go, Layers.Item);
			// its art, which the pickup's announcement shows
			go.GetComponent<tk2dSprite>().SetSprite(go.name);
			Build.Add<T>(go);
			if (more != null)
				more(go);
			Circle(go, 0.6f, true);
			// Pickups return to their pool once hidden, not on a timer.
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
	}

	/// <summary>
	/// parts runs after T is added, so it can fetch T's component with GetComponent. The trigger
	/// circle of radius 1 is added after it.
	/// </summary>
	static void Usable<T>(string path, Action<GameObject> parts) where T : UsableItemBase
	{
		P(path, go =>
		{
			Sprite(go, Layers.Item);
			Build.Add<T>(go);
			parts(go);
			Circle(go, 1f, true);
			Build.Add<PoolAnchor>(go);
		});
	}

	/// <summary>
	/// Registers 'Battle/Bee_' plus the level, so Bee(2, ...) gives 'Battle/Bee_2'. weaponPrefab is
	/// stored as a path, and it matches a BeeWeapon registration in RegisterAll.
	/// </summary>
	static void Bee(int level, string weaponPrefab)
	{
		P("Battle/Bee_" + level, go =>
		{
			Sprite(go, Layers.Bee);
			Circle(go, 0.6f, false); // solid: bees and their own shots meet no trigger of each other, as the layer matrix keeps them apart
			Build.Add<BeeController>(go, b =>
			{
				b.Level = level;
				b.WeaponPrefab = weaponPrefab;
				// Attacks flies and the flies' projectiles: 512 | 1024 = 1536.
				b.AttackTargetMask = Layers.Mask(Layers.Fly, Layers.Projectile);
				b.HealthBarOffset = new Vector3(0, 0.9f, 0);
			});
			Build.Add<Health>(go);
			Build.Add<AIWanderer>(go);
			Build.Add<PoolAnchor>(go);
			// the ammo and ability bars each bee carries
			var bee = go.GetComponent<BeeController>();
			bee.AmmoBar = Build.Child<BeeAmmoBarController>(go, "AmmoBar", a => a.ReloadColor = Color.red);
			bee.AmmoBar.transform.localPosition = new Vector3(-0.6f, 0, 0);
			bee.AbilityBar = Build.Child<BeeAbilityBarController>(go, "AbilityBar");
			bee.AbilityBar.transform.localPosition = new Vector3(0.6f, 0, 0);
		});
	}

	/// <summary>
	/// Weapons carry no sprite or collider, only their script. The casing path names
	/// 'Battle/BeeWeapons/BulletCasing', which is registered further down in RegisterAll.
	/// </summary>
	static void BeeWeapon<T>(string path) where T : BeeWeaponBase
	{
		P(path, go =>
		{
			Build.Add<T>(go, w =>
			{
				w.TargetMask = Layers.Mask(Layers.Fly, Layers.Projectile);
				w.CasingPrefab = "Battle/BeeWeapons/BulletCasing";
			});
			Build.Add<PoolAnchor>(go);
		});
	}

	/// <summary>
	/// ability marks shots that come from an ability; only SniperCharge and MinigunBarrage pass
	/// true.
	/// </summary>
	static void Bullet(string path, bool ability = false)
	{
		P(path, go =>
		{
			Sprite(go, Layers.BeeProjectile);
			Build.Add<BeeWeaponBullet>(go, b => b.IsAbility = ability);
			Circle(go, 0.2f, false); // solid, see Bee
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
	}

	/// <summary>
	/// Missile(path, Layers.Fly) puts the shot on BeeProjectile (11) with an exploder mask of 512.
	/// With Layers.Bee it goes on Projectile (10) with a mask of 256.
	/// </summary>
	static void Missile(string path, int targetLayer)
	{
		P(path, go =>
		{
			Sprite(go, ShotLayer(targetLayer));
			Build.Add<ProjectileMissile>(go);
			Build.Add<AIExploder>(go, e =>
			{
				e.Range = 1.5f;
				e.TargetMask = Layers.Mask(targetLayer);
			});
			Circle(go, 0.3f, true);
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
	}

	/// <summary>The bees' shots fly on their own layer; the flies' are the projectiles bees dodge and shoot.</summary>
	static int ShotLayer(int targetLayer)
	{
		// Any target layer other than Fly gives Projectile, so a shot aimed at bees lands on a
		// layer the bees' attack mask includes.
		return targetLayer == Layers.Fly ? Layers.BeeProjectile : Layers.Projectile;
	}

	/// <summary>
	/// The same targetLayer sets both the collision mask and the 2-unit exploder. A bee grenade
	/// (Fly) collides with and targets flies only, and a fly grenade (Bee) bees only.
	/// </summary>
	static void Grenade(string path, int targetLayer)
	{
		P(path, go =>
		{
			Sprite(go, ShotLayer(targetLayer));
			Build.Add<ProjectileGrenade>(go, g => g.CollisionMask = Layers.Mask(targetLayer));
			Build.Add<AIExploder>(go, e =>
			{
				e.Range = 2f;
				e.TargetMask = Layers.Mask(targetLayer);
			});
			Circle(go, 0.3f, true);
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
	}

	/// <summary>A piece of scenery that drifts by and goes back to its pool once it has left the view.</summary>
	static void Prop<T>(string path, Action<T> set) where T : PropController
	{
		// T is inferred from set, so the controller type comes from the lambda's parameter, e.g.
		// FlyNestController for the nest.
		P(path, go =>
		{
			Build.Add(go, set);
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
	}

	/// <summary>
	/// A background's prop spawner at the view's left edge: it fills the ground up to just past the
	/// right edge, then spawns there.
	/// </summary>
	static PropSpawner PropSpawner(GameObject background, string name, float y, float interval, params string[] prefabs)
	{
		// The variance is a third of the interval: 1.5 gives 0.5, and 20 gives about 6.67.
		var spawner = Build.Child<PropSpawner>(background, name, s =>
		{
			s.PropPrefabs = prefabs;
			s.Interval = interval;
			s.IntervalVariance = interval / 3;
			s.HorizontalOffset = 23;
		});
		// At local x -11.5 with a horizontal offset of 23, the spawn point is -11.5 + 23 = 11.5,
		// the same x that the butterflies' spawn area uses.
		spawner.transform.localPosition = new Vector3(-11.5f, y, 0);
		return spawner;
	}

	/// <summary>
	/// Each path here is registered through Effect with the default release of one second.
	/// </summary>
	static readonly string[] _fx =
	{
		"FX/GenericExplosion", "FX/SmokeTrail", "FX/PuffEffect", "FX/PuffEffectLarge", "FX/CommonSparkleGUI",
		"FX/FlowerSparkle", "FX/BugSprayCloud", "FX/BulletHole", "FX/Flamethrower", "FX/FlySwatterHit",
		"FX/BaseballBatHit", "FX/MagnumHole", "FX/ShotgunHole", "FX/SMGHole", "FX/KatanaEffect",
		"FX/BloodSplatterExtraTiny", "FX/BloodSplatterTiny", "FX/BloodSplatterSmall", "FX/BloodSplatterMedium",
		"FX/BloodSplatterLarge", "FX/BloodSplatterHuge", "FX/CommonSparkle", "FX/ExplosiveBarrelExplosion",
		"Battle/BeeSwapEffect", "Battle/WipeWave", "LightRay",
	};

	/// <summary>
	/// Each name is appended to 'Battle/Announcement', e.g. 'Battle/AnnouncementSplats'.
	/// </summary>
	static readonly string[] _announcements = { "Splats", "Boom", "Whip", "Crunch", "BriraVel" };

	/// <summary>
	/// Maps each fly type to the component Fly adds. Several kinds share FlyBasic and differ only
	/// by what FlyParts gives them, such as fly_sergeant's grenade spawner.
	/// </summary>
	static readonly Dictionary<string, Type> _flies = new Dictionary<string, Type>
	{
		{ "fly_bomber", typeof(FlyBomber) }, { "fly_boom", typeof(FlyBoom) }, { "fly_cyborg", typeof(FlyCyborg) },
		{ "fly_colonel", typeof(FlyColonel) }, { "fly_diver", typeof(FlyDiver) }, { "fly_gas", typeof(FlyGas) },
		{ "fly_mad", typeof(FlyMad) }, { "fly_marine", typeof(FlyMarine) }, { "fly_mariner", typeof(FlyMariner) },
		{ "fly_messy", typeof(FlyMessy) }, { "fly_missile", typeof(FlyMissile) }, { "fly_monster", typeof(FlyMonster) },
		{ "fly_officer", typeof(FlyOfficer) }, { "fly_parasite", typeof(FlyBasic) }, { "fly_red", typeof(FlyRed) },
		{ "fly_sergeant", typeof(FlyBasic) }, { "fly_shark", typeof(FlyShark) }, { "fly_siren", typeof(FlySiren) },
		{ "fly_soldier", typeof(FlyBasic) }, { "fly_speeder", typeof(FlySpeeder) }, { "fly_sucker", typeof(FlyBasic) },
		{ "fly_weed", typeof(FlyBasic) }, { "fly_ricochet", typeof(FlyRicochet) },
	};

	/// <summary>
	/// Layers are named first, then every path is registered. Prefabs name each other only by path
	/// strings, so one can name a prefab registered later, as the bee weapons do with BulletCasing.
	/// </summary>
	public static void RegisterAll()
	{
		Layers.Name();

		P("SceneFader", go => Build.Add<SceneFader>(go, f => f.Fader = go.GetComponent<SpriteFader>()));
		P("BlockProgress", go =>
		{
			go.AddComponent<Renderer>();
			go.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		});

		foreach (string path in _fx)
			Effect(path);
		P("TutorialPointer", go =>
		{
			Build.Add<tk2dSprite>(go);
			Build.Add<TransformPositionTweener>(go, t =>
			{
				t.PlayOnEnable = true;
				t.TweenTime = 1f;
			});
			Build.Add<TransformFollower>(go).TargetTransform = null;
			Build.Child(go, "HighlightRoot");
			Build.Add<PoolAnchor>(go);
		});
		P("FX/GasFlyCloud", go =>
		{
			// fades over its time in the pool, as GasCloud.Activate would set it for a cloud of 3 s
			Build.Add<SpriteFader>(go, f =>
			{
				f.FadeOutOnEnable = true;
				f.FadeDelay = 0.8f;
				// A 0.8 s delay plus a 2.2 s fade is 3 s, the pool anchor's release time, so the
				// cloud has faded out by the time it is released.
				f.FadeTime = 2.2f;
			});
			Build.Add<GasCloud>(go);
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = 3f);
		});

		// battle: announcements, bees and their weapons
		foreach (string a in _announcements)
			P("Battle/Announcement" + a, go =>
			{
				Build.Add<tk2dSprite>(go);
				Build.Add<Announcement>(go, n =>
				{
					n.EaseRange = new Vector2(0, 1);
					n.EaseDuration = 0.3f;
				});
				Build.Add<PoolAnchor>(go, r => r.ReleaseTimer = 1f);
			});
		P("Battle/AnnouncementKill", go =>
		{
			Build.Add<KillAnnouncementController>(go);
			Build.Add<PoolAnchor>(go, r => r.ReleaseTimer = 1f);
		});
		P("Battle/BeeAnchor", go =>
		{
			// the countdown shows under Root; a heated bee is called back through ReturnButton
			Build.Add<BeeAnchor>(go, a =>
			{
				a.Root = Build.Child(go, "Root");
				a.TimerText = Build.Child<tk2dTextMesh>(a.Root, "TimerText");
				// The button sends OnClick_Return to the anchor's own object, where BeeAnchor
				// sits.
				a.ReturnButton = Build.Button(go, "ReturnButton", go, "OnClick_Return").gameObject;
			});
			Build.Add<PoolAnchor>(go);
		});
		// Levels 2 to 6, each paired with the weapon path that the matching BeeWeapon call
		// registers just below.
		Bee(2, "Battle/BeeWeapons/MachineGun");
		Bee(3, "Battle/BeeWeapons/Sniper");
		Bee(4, "Battle/BeeWeapons/Flamethrower");
		Bee(5, "Battle/BeeWeapons/Minigun");
		Bee(6, "Battle/BeeWeapons/RocketLauncher");
		BeeWeapon<BeeWeaponMachineGun>("Battle/BeeWeapons/MachineGun");
		BeeWeapon<BeeWeaponSniper>("Battle/BeeWeapons/Sniper");
		BeeWeapon<BeeWeaponFlamethrower>("Battle/BeeWeapons/Flamethrower");
		BeeWeapon<BeeWeaponMinigun>("Battle/BeeWeapons/Minigun");
		BeeWeapon<BeeWeaponRocketLauncher>("Battle/BeeWeapons/RocketLauncher");
		P("Battle/HealthBar", go =>
		{
			Build.Add<tk2dSprite>(go);
			Build.Add<HealthBar>(go);
			Build.Add<PoolAnchor>(go);
		});
		Bullet("Battle/BeeWeapons/MachineGunBullet");
		Bullet("Battle/BeeWeapons/MinigunBullet");
		Bullet("Battle/BeeWeapons/SniperBullet");
		Bullet("Battle/BeeWeapons/SniperCharge", true);
		Bullet("Battle/BeeWeapons/MinigunBarrage", true);
		P("Battle/BeeWeapons/FlamethrowerEffect", go =>
		{
			Sprite(go, Layers.BeeProjectile);
			Build.Add<RainbowBlastProjectile>(go);
			Build.Add<SpriteScaler>(go);
			Circle(go, 0.4f, false); // solid, see Bee
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
		Missile("Battle/BeeWeapons/Missile", Layers.Fly);
		Missile("Battle/BeeWeapons/MissileBombardment", Layers.Fly);
		Grenade("Battle/BeeWeapons/Grenade", Layers.Fly);
		Grenade("Battle/BeeWeapons/Molotov", Layers.Fly);
		P("Battle/BeeWeapons/BulletCasing", go =>
		{
			// The Particle's Sprite is the tk2dSprite added inside the same lambda, whose
			// component Build.Add returns.
			Build.Add<Particle>(go, p => p.Sprite = Build.Add<tk2dSprite>(go));
			Build.Add<SpriteFader>(go);
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = 1f);
		});
		P("Battle/TapChargeIndicator", go =>
		{
			Build.Add<ChargeIndicatorController>(go);
			Build.Add<PoolAnchor>(go);
		});
		P("Battle/SniperScope", go => Build.Add<SnipeScopeController>(go));

		// the game mode
		P("Battle/Modes/WeeklyChallenge/WeeklyChallengeController", go =>
			Build.Add<WeeklyChallengeController>(go, w =>
			{
				// The child components are built inside the configure lambda so they can go
				// straight into the controller's fields.
				w.BottomBar = Build.Child<WeeklyChallengeBottomBar>(go, "BottomBar", b => b.BarSmoothTime = 0.3f);
				w.PunchAFriend = Build.Child<PunchAFriend>(go, "PunchAFriend");
				w.WaveStartDelay = 1f;
				w.WaveEndDelay = 1f;
				w.RescueDelay = 1f;
			}));
		P("Battle/Modes/WeeklyChallenge/WeeklyChallengeWaveAnnouncement", go =>
		{
			var announcement = Build.Add<WeeklyChallengeWaveAnnouncement>(go, a =>
			{
				a.Duration = 2f;
				a.DurationNextWave = 2f;
				// the texts sit under the roots that the announcement shows and hides
				a.Root = Build.Child(go, "Root");
				a.WaveName = Build.Child<tk2dTextMesh>(a.Root, "WaveName");
				a.RewardRoot = Build.Child(a.Root, "RewardRoot");
				a.Reward = Build.Child<tk2dTextMesh>(a.RewardRoot, "Reward");
				a.Compliment = Build.Child<tk2dTextMesh>(a.Root, "Compliment");
				a.CheckpointReachedRoot = Build.Child(go, "CheckpointReachedRoot");
				a.CheckPointInfo = Build.Child<tk2dTextMesh>(a.CheckpointReachedRoot, "CheckPointInfo");
			});
			// Built only after the announcement is added, because it reads CheckpointReachedRoot,
			// which the configure lambda has just set. The button sends OnClick_Checkpoint to the
			// root object.
			Build.Button(announcement.CheckpointReachedRoot, "CheckpointButton", go, "OnClick_Checkpoint");
			Build.Add<PoolAnchor>(go);
		});
		P("Battle/Modes/WeeklyChallenge/IQPlayerAnnouncement", go =>
		{
			Build.Add<IQPlayerAnnouncement>(go, a =>
			{
				a.Root = Build.Child(go, "Root");
				a.Text = Build.Child<tk2dTextMesh>(a.Root, "Text");
				a.Name = Build.Child<tk2dTextMesh>(a.Root, "Name");
			});
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = 3f);
		});

		// enemies
		foreach (var fly in _flies)
			Fly(BriraVel.DataManager.GetBattleFlyPrefab(fly.Key), fly.Key, fly.Value);
		P("Enemies/FlyPiece", go =>
		{
			Build.Add<Particle>(go, p => p.Sprite = Build.Add<tk2dSprite>(go));
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = 1f);
		});
		P("Enemies/SpawnHoleParticle", go =>
		{
			Build.Add<Particle>(go, p => p.Sprite = Build.Add<tk2dSprite>(go));
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = 1f);
		});
		P("Enemies/MonsterSpawnHole", go =>
		{
			Build.Add<tk2dSprite>(go);
			Build.Add<MonsterHoleController>(go, m => m.OpeningSpeed = 1f);
			Build.Add<PoolAnchor>(go, a => a.ReleaseTimer = 3f);
		});
		// Fly-thrown grenades sit on the Projectile layer and collide with and target bees only,
		// mask 256.
		Grenade("Enemies/Projectiles/Grenade", Layers.Bee);
		P("Enemies/Projectiles/Bomb", go =>
		{
			// On the Projectile layer and carrying Health, so the bomb falls inside the bees'
			// attack mask and can take damage.
			Sprite(go, Layers.Projectile);
			Circle(go, 0.4f, true);
			Build.Add<ProjectileBomb>(go, b =>
			{
				b.ExplodeTimer = 3f;
				b.FallAcceleration = 10;
			});
			Build.Add<Health>(go);
			Build.Add<AIExploder>(go, e => { e.Range = 2f; e.TargetMask = Layers.Mask(Layers.Bee); });
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});
		Missile("Enemies/Projectiles/Missile", Layers.Bee);
		P("Enemies/Projectiles/FlyDiverProjectile", go =>
		{
			Sprite(go, Layers.Projectile);
			Build.Add<ProjectileFlyDiver>(go, p => p.Damage = 1);
			Circle(go, 0.3f, true);
			Build.Add<PoolAnchor>(go, a => a.ReleaseOnHidden = true);
		});

		// items
		Item<ItemDamage>("Items/ItemDamageBoost");
		Item<ItemHealthPack>("Items/ItemHealthPack");
		Item<ItemHoneyLoot>("Items/ItemHoneyLoot");
		Item<ItemLootBonus>("Items/ItemLootBoost");
		Item<ItemRadiation>("Items/ItemRadiationReducer");
		Item<ItemSlowDown>("Items/ItemSlowdown");
		Item<ItemWeapon>("Items/ItemWeapon");
		Item<ItemAmmoCrate>("Items/ItemAmmoCrate");
		// Only the bomb pickup adds an exploder, through more: 2.5 units against the Fly layer.
		Item<ItemBomb>("Items/ItemBomb", go => Build.Add<AIExploder>(go, e =>
		{
			e.Range = 2.5f;
			e.TargetMask = Layers.Mask(Layers.Fly);
		}));
		Usable<UsableItemScythe>("Items/UsableItemScythe", go =>
		{
			// Hits flies and fly projectiles, mask 1536.
			go.GetComponent<UsableItemScythe>().HitMask = Layers.Mask(Layers.Fly, Layers.Projectile);
			// it rolls away to the left when its time is up
			go.GetComponent<PoolAnchor>().ReleaseOnHidden = true;
		});
		Usable<UsableItemExplosiveBarrel>("Items/UsableItemExplosiveBarrel", go =>
		{
			// the barrel bobs around where it was dropped
			Build.Add<NoiseMovement>(go, n =>
			{
				n.ChangeDefaultPositionOnEnable = true;
				n.NoiseScale = new Vector2(0.2f, 0.2f);
			});
			Build.Add<Health>(go);
			// No range is set here, so the exploder keeps its own default; it targets flies and
			// their projectiles.
			Build.Add<AIExploder>(go, e => e.TargetMask = Layers.Mask(Layers.Fly, Layers.Projectile));
			Build.Child<tk2dSprite>(go, "HealthBar");
			// Find looks up the child by the name just given to Build.Child, so the two names must
			// match.
			Build.Add<HealthBar>(go.transform.Find("HealthBar").gameObject);
		});
		Usable<UsableItemWreckingBall>("Items/UsableItemWreckingBall", go =>
		{
			var ball = go.GetComponent<UsableItemWreckingBall>();
			ball.HitMask = Layers.Mask(Layers.Fly, Layers.Projectile);
			ball.HitRadius = 1.5f;
			ball.SwingVelocity = 360;
			// SetParent with worldPositionStays false keeps local values, so the next assignment
			// puts the ball 4 units straight below the pivot, in the pivot's space.
			ball.BallCenterTransform.SetParent(ball.PivotTransform, false);
			ball.BallCenterTransform.localPosition = new Vector3(0, -4, 0);
		});

		// scenery: the meadow's ground props, stumps and fly nests, the butterflies over it, and the
		// midden, which the battle switches off
		foreach (string prop in new[] { "Props/Flower", "Props/Bush", "Props/Stump", "Props/Midden" })
			Prop<PropController>(prop, p => p.UseForegroundVelocity = true);
		Prop<PropController>("Props/Butterfly", p => p.VelocityVariance = 1);
		Prop<FlyNestController>("Props/FlyNest", n =>
		{
			// The nest is put on the Fly layer, inside the bees' attack mask, with a trigger
			// circle of radius 1. Both are set through the controller's gameObject because this
			// lambda receives the component, not the object.
			n.gameObject.layer = Layers.Fly;
			Circle(n.gameObject, 1f, true);
			n.UseForegroundVelocity = true;
			n.SpawnPrefab = "Enemies/FlyParasite";
			n.SpawnInterval = 2;
			n.SpawnPointOffset = new Vector3(0, 0.5f, 0);
			// Parasites burst out toward -x and upward at (-4, 6), varied by 1.
			n.BurstVelocity = new Vector3(-4, 6, 0);
			n.BurstVelocityVariance = 1;
			n.SplatSpawnCount = new Vector2(2, 3);
			n.HealthBarOffset = new Vector3(0, 1.2f, 0);
		});
		P("Backgrounds/meadows", go =>
		{
			// Flowers and bushes at y -5.5, every 1.5 s give or take 0.5.
			PropSpawner(go, "Flowers", -5.5f, 1.5f, "Props/Flower", "Props/Bush");
			// now and then a nest, only while the battle runs; on the ground, below the lowest bee's
			// line of fire
			PropSpawner(go, "Nests", -5.3f, 20, "Props/Stump", "Props/FlyNest").SetupPrefabRange = 0;
			// Middens every 10 s, give or take about 3.33.
			PropSpawner(go, "MiddenSpawner", -5.5f, 10, "Props/Midden");
			Build.Child<FlyingPropSpawer>(go, "Butterflies", f =>
			{
				f.Prefab = "Props/Butterfly";
				f.SpawnInterval = 3;
				f.SpawnIntervalVariance = 1;
				// A zero-width area at x 11.5, the spawners' spawn line, spanning y -3 to 5.
				f.SpawnArea = new Bounds(new Vector3(11.5f, 1, 0), new Vector3(0, 8, 0));
				// Velocities span x -3.25 to -1.75 and y -0.2 to 0.8.
				f.VelocityBounds = new Bounds(new Vector3(-2.5f, 0.3f, 0), new Vector3(1.5f, 1, 0));
				f.ScaleRange = new Vector2(0.5f, 1);
			});
		});

		// lobby and popups' contents
		P("Meta/FriendScoreTargetDisplay", go =>
		{
			Build.Add<WeeklyChallengeScoreDisplay>(go);
			Build.Add<PoolAnchor>(go);
		});
		P("Meta/BonusBoosterItem", go =>
		{
			Build.Add<BonusBoosterItem>(go);
			Build.Add<GUICarouselItem>(go);
			Build.Add<PoolAnchor>(go);
		});
		P("Meta/DailyReward", go =>
		{
			Build.Add<DailyRewardDisplay>(go);
			Build.Add<GUICarouselItem>(go);
			Build.Add<PoolAnchor>(go);
		});
		P("WorldMap/GUIAchievementItem", go =>
		{
			var item = Build.Add<AchievementGUIItem>(go);
			// The claim button sends ClaimAchievement to the item's root object.
			Build.Clickable(item.ClaimButton, go, "ClaimAchievement");
			Build.Add<PoolAnchor>(go);
		});
		// Five textures, 'ImaginaryFriends/fly_general_1' to '_5', registered directly rather than
		// through P, so each load gives a 64 by 64 Texture2D, not a GameObject.
		for (int i = 1; i <= 5; i++)
			EngineHost.RegisterResource("ImaginaryFriends/fly_general_" + i, () => new Texture2D(64, 64));
	}
}
