// What the battle's flies and HUD add to the prefab table: the fly types' tuning fields (a value a
// prefab would give, where the code's default of 0 stops the behaviour), the ammo and ability
// bars each bee carries, and the tap charge ring the melee weapon takes from the pool.
using System;
using UnityEngine;

/// <summary>
/// Fills the pools the code only takes from (PoolType.DEFAULT), as the battle scene did: the melee
/// weapon's charge ring.
/// </summary>
public class BattleScenePool : MonoBehaviour
{
	void Awake()
	{
		PoolingSystem.Instance.Prepare("Battle/TapChargeIndicator", 1);
	}
}

public static class BattlePrefabsB
{
	/// <summary>Sets fields on a registered prefab (a fly type or a path), as its prefab file would.</summary>
	static void Fly<T>(string idOrPath, Action<T> set) where T : Component
	{
		string path = idOrPath.Contains("/") ? idOrPath : BriraVel.DataManager.GetBattleFlyPrefab(idOrPath);
		var go = (GameObject)Resources.Load(path);
		EngineHost.MakeAsset(() =>
		{
			set(go.GetComponent<T>());
			return go;
		});
	}

	public static void Scene()
	{
		Build.Add<BattleScenePool>(Build.Root("ScenePool"));
	}

	public static void RegisterAll()
	{
		// The advancing flies move left (AIAdvancer's offset goes negative), so their prefabs give
		// the farthest advance as a negative distance.
		foreach (string fly in new[] { "fly_red", "fly_messy" })
			Fly<FlyBase>(fly, f => f.GetComponent<AIAdvancer>().MaxAdvanceDistance = -8);
		Fly<FlyColonel>("fly_colonel", f =>
		{
			f.WaveTime = 2;
			f.WaveLength = 2;
			f.WaveAmplitude = 2;
			f.SpawnWait = 1;
			f.MaxChargeDistance = 3;
			f.CanSpawnClones = true;
			f.CloneBurstVelocity = 6;
		});
		Fly<FlyDiver>("fly_diver", f =>
		{
			f.MinJumpVelocity = 12;
			f.MaxJumpVelocity = 15;
			f.HorizontalJumpVelocityModifier = 3;
			f.DamageThreshold = 50;
			f.DivingTimeInSeconds = 1.5f;
			f.MinShotDelayInSeconds = 0.1f;
			f.MaxShotDelayInSeconds = 0.3f;
			f.ShotsToShoot = 3;
		});
		Fly<FlyBomber>("fly_bomber", f =>
		{
			f.BombAttachOffset = new Vector3(0, -0.6f, 0);
			f.DestinationOffsetX = 4;
			f.BombingMask = Layers.Mask(Layers.Bee);
		});
		Fly<FlyMissile>("fly_missile", f =>
		{
			f.MovementBounds = new Bounds(new Vector3(5, 0, 0), new Vector3(6, 8, 0));
			f.MovementSmoothTime = 1;
			f.RelocateInterval = 3;
			f.TargetToFireTime = 0.5f;
		});
		Fly<FlyMonster>("fly_monster", f =>
		{
			f.JumpVelocity = 8;
			f.JumpInterval = 2;
		});
		Fly<FlyRicochet>("fly_ricochet", f =>
		{
			f.RicochetRotDegreesPerSecond = 360;
			f.FloatingModifier = 1;
			f.GroundBoundOffset = 1;
			f.SideBoundOffset = 1;
			f.UpperBoundOffset = 1;
			f.GroundedTimeInSeconds = 1;
			f.JumpingPower = 10;
			f.DamageThreshold = 30;
			f.MaxRicochetSpeedX = 10;
			f.MaxRicochetSpeedY = 10;
		});
		Fly<FlyShark>("fly_shark", f =>
		{
			f.DashspeedFalloff = new AnimationCurve(new Keyframe(0, 3), new Keyframe(1, 1));
			f.FalloffSeconds = 1;
		});
		Fly<FlySiren>("fly_siren", f =>
		{
			f.IdleAreaBounds = new Bounds(new Vector3(4, 0, 0), new Vector3(4, 6, 0));
			f.ArrivalTime = 2;
		});
		Fly<FlyGas>("fly_gas", f =>
		{
			f.GasInterval = 2;
			f.GasIntervalVariance = 0.5f;
		});
		Fly<FlyMarine>("fly_marine", f =>
		{
			for (int i = 0; i < 2; i++)
			{
				f.MarineFlyanchors.Add(Build.Child(f.gameObject, "MarinerAnchor" + i, new Vector3(-0.5f + i, 0.5f, 0)).transform);
				f.Hatches.Add(Build.Child<FlyMarineHatch>(f.gameObject, "Hatch" + i, h => h.OpeningSpeed = 2));
			}
			f.HatchOpenMinInterval = 1;
			f.HatchOpenMaxInterval = 2;
			f.HatchClosedMinInterval = 1;
			f.HatchClosedMaxInterval = 2;
			f.TorpedoInterval = 3;
		});
		Fly<ProjectileBomb>("Enemies/Projectiles/Bomb", b => b.FallAcceleration = 10);
		for (int level = 2; level <= 6; level++)
		{
			var bee = (GameObject)Resources.Load("Battle/Bee_" + level);
			EngineHost.MakeAsset(() =>
			{
				var b = bee.GetComponent<BeeController>();
				b.AmmoBar = Build.Child<BeeAmmoBarController>(bee, "AmmoBar", a => a.ReloadColor = Color.red);
				b.AmmoBar.transform.localPosition = new Vector3(-0.6f, 0, 0);
				b.AbilityBar = Build.Child<BeeAbilityBarController>(bee, "AbilityBar");
				b.AbilityBar.transform.localPosition = new Vector3(0.6f, 0, 0);
				return bee;
			});
		}
	}
}
