using System;
using System.Linq;
using BriraVel;
using UnityEngine;
using Xunit;

/// <summary>
/// A battle reached as a returning player reaches it: the host's game booted to the lobby, the
/// first-battle lessons already seen, Play tapped; the setup screen is then driven by the host's
/// commands.
/// </summary>
public sealed class BattleGame : IDisposable
{
	public readonly MetaGame Game;

	public BattleGame(bool start = true)
	{
		Game = new MetaGame();
		WeeklyChallengeHelper.MarkShownBattleTutorial();
		WeeklyChallengeHelper.MarkShownWeaponDockTutorial();
		// every fly already met, so no introduction stops the battle
		Profile.GetCommonData().IntroducedFlies.AddRange(DataManager.GetFlyData().Keys);
		Game.Run("tap PlayButton");
		Assert.True(Game.Until(() => MetaGame.InScene("Battle") && GC != null && GC.IsInitialized), "the battle did not load");
		BattleSceneGame.StopNests();
		if (start)
		{
			Game.Run("tap PlayButton", "wait 0.2");
			Assert.Equal(GameController.State.RUNNING, GC.GameState);
		}
	}

	public static GameController GC { get { return GameController.Instance; } }

	public string Run(params string[] lines) { return Game.Run(lines); }

	public void Dispose() { Game.Dispose(); }
}

[Collection("Engine")]
public class BattleWavesWeaponsAndItemsTests
{
	public BattleWavesWeaponsAndItemsTests()
	{
		TestReset.Run();
	}

	static GameController GC { get { return GameController.Instance; } }
	static PlayerCore Player { get { return GC.Player; } }

	static string Touch(float x, float y, float? x2 = null, float? y2 = null, float hold = 0)
	{
		var c = System.Globalization.CultureInfo.InvariantCulture;
		string line = string.Format(c, "touch {0} {1}", x, y);
		if (x2.HasValue)
			line += string.Format(c, " {0} {1}", x2, y2);
		return line + string.Format(c, " {0}", hold);
	}

	static bool RunFor(BattleGame b, float seconds, Func<bool> done)
	{
		for (float t = 0; t < seconds && !done(); t += EngineHost.FrameStep)
			b.Game.Host.Frame();
		return done();
	}

	/// <summary>
	/// Empties the wave's queue but for one fly due in ten minutes (or once the field is cleared
	/// after a kill), so the wave and its bees stay.
	/// </summary>
	static void HoldWave()
	{
		GC.FlySpawner.AddToQueue(new[] { new LevelData.FlyData { ID = "fly_soldier", SpawnTime = 600 } }, true);
	}

	static FlyBase SpawnFly(float x, float y, string type = "fly_soldier")
	{
		return GC.FlySpawner.Spawn(DataManager.GetBattleFlyPrefab(type), new Vector3(x, y, 0));
	}

	// Job 1: the setup screen equips a weapon from the dock, Play fills the empty slots and starts.
	[Fact]
	public void SetupEquipsAutoFillsAndStarts()
	{
		using (var b = new BattleGame(false))
		{
			Assert.Equal(GameController.State.SETUP, GC.GameState);
			var inv = Profile.GetInventory();
			int started = Profile.GetAchievements().MetaStats.BattlesStarted;
			b.Run("tap WeaponDockSlot1", "tap BoosterSlot0", "wait 0.2");
			Assert.Equal(WeaponType.AUTOMATIC, inv.EquippedWeapons[0]);
			Assert.Equal(UsableItemType.EXPLOSIVE_BARREL, inv.EquippedItems[0]);

			string screen = b.Run("tap PlayButton", "wait 0.5", "screen");
			Assert.Equal(GameController.State.RUNNING, GC.GameState);
			Assert.Equal(started + 1, Profile.GetAchievements().MetaStats.BattlesStarted);
			Assert.NotEqual(WeaponType.NONE, inv.EquippedWeapons[1]);
			Assert.DoesNotContain(UsableItemType.NONE, inv.EquippedItems);
			// the HUD's three item slots took the filled boosters
			Assert.Equal(3, screen.Split('\n').Count(l => l.Trim().StartsWith("TextCount: ")));
		}
	}

	// Job 1: with a checkpoint reached, Play offers the wave choice; the checkpoint starts there
	// with the score saved before it, and its wave comes from the generator (no level file).
	[Fact]
	public void CheckpointChoiceStartsAtTheSavedWave()
	{
		using (var b = new BattleGame(false))
		{
			WeeklyChallengeHelper.SetWaveScore(4, 300);
			WeeklyChallengeHelper.SetWaveScore(6, 500);
			b.Run("tap PlayButton", "wait 0.2");
			Assert.Contains("weekly_challenge_wave_select", b.Game.OpenPopup);
			b.Run("tap CurrentCheckpointButton", "wait 0.5");
			Assert.Equal(GameController.State.RUNNING, GC.GameState);
			Assert.Equal(5, GC.WCController.WaveIndex);
			Assert.True(Player.Score >= 300);
			Assert.True(GC.FlySpawner.TotalFlyCount > 0);
		}
	}

	// Job 2: a generated wave holds every fly whose difficulty it counted, also the single fly a
	// layout gave.
	[Fact]
	public void GeneratedWaveHoldsEveryCountedFly()
	{
		using (new BattleGame(false))
		{
			var flies = new WaveGenerator("^level").GenerateWave(10, 10, 1).Flies;
			Assert.True(flies.Sum(f => DataManager.GetFlyData()[f.ID].Difficulty) >= 10 * 100 * 10);
		}
	}

	// Job 2: the first wave's flies come from its level file; when all are dead the wave pays its
	// honey, the score has grown and the next wave is announced; its bees are a level up.
	[Fact]
	public void ClearedWavePaysHoneyAndAnnouncesTheNext()
	{
		using (var b = new BattleGame())
		{
			Assert.Equal(2, ((BeeController)Player.Bees[0]).Level);
			Assert.True(RunFor(b, 3, () => GC.FlySpawner.TotalFlyCount > 0));
			Assert.True(RunFor(b, 60, () => GC.WCController.WaveIndex == 1), "wave 1 not cleared");
			Assert.Equal(DataManager.GetWeeklyChallengeData().GetWave(0).Reward.Honey, Player.Honey);
			Assert.True(GC.FlySpawner.KillCount > 0);
			Assert.True(Player.Score > 0);
			Assert.Contains("Reward: +" + Player.Honey, b.Run("wait 0.5", "screen"));
			Assert.Contains("NextWaveName: WAVE 2", b.Run("wait 2", "screen"));
			// the cleared wave's banner is gone once the next wave has begun
			Assert.True(RunFor(b, 5, () => GC.FlySpawner.TotalFlyCount > 0));
			Assert.DoesNotContain("Reward: +", b.Run("screen"));
			Assert.True(RunFor(b, 5, () => Player.Bees.Count > 0 && Player.Bees.All(bee => ((BeeController)bee).Level == 3)));
		}
	}

	// Job 2: the twenty waves' level files bring every fly type (the marine carries the mariners);
	// each spawns, moves and dies without an error, and the gas fly's clouds fade out.
	[Fact]
	public void EveryFlyTypeOfTheWavesSpawnsMovesAndDies()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var types = DataManager.GetWeeklyChallengeData().Waves.SelectMany(w => DataManager.GetLevelData()[w.LevelDataKey].Flies).Select(f => f.ID).Distinct();
			Assert.Equal(DataManager.GetFlyData().Keys.Where(id => id != "fly_mariner").OrderBy(id => id), types.OrderBy(id => id));
			foreach (string id in types)
			{
				var fly = GC.FlySpawner.Spawn(new LevelData.FlyData { ID = id });
				fly.Health.IsInvulnerable = true;
				Vector3 start = fly.transform.position;
				Assert.True(RunFor(b, 4, () => (fly.transform.position - start).magnitude > 1), id + " stood still");
				fly.Health.IsInvulnerable = false;
				fly.Health.Kill();
				Assert.False(fly.Health.IsAlive);
			}
			GC.FlySpawner.Spawn(new LevelData.FlyData { ID = "fly_gas" }).Health.IsInvulnerable = true;
			GasCloud cloud = null;
			Assert.True(RunFor(b, 5, () => (cloud = UnityEngine.Object.FindObjectsOfType<GasCloud>().FirstOrDefault(c => c.gameObject.activeInHierarchy)) != null));
			RunFor(b, 1.5f, () => false);
			Assert.True(cloud.GetComponent<tk2dSprite>().color.a < 0.9f, "the gas cloud did not fade");
			Assert.Empty(EngineHost.Exceptions);
		}
	}

	// The ground flies (diver, ricochet, monster) jump up from the bottom of the flies' band, come
	// back down to it and jump again.
	[Fact]
	public void GroundFliesJumpAndLandAgain()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			float ground = GC.FlySpawner.transform.position.y - GC.FlySpawner.VerticalScale;
			foreach (string id in new[] { "fly_diver", "fly_ricochet", "fly_monster" })
			{
				var fly = GC.FlySpawner.Spawn(new LevelData.FlyData { ID = id });
				fly.Health.IsInvulnerable = true;
				Assert.True(RunFor(b, 5, () => fly.transform.position.y > ground + 1), id + " never jumped");
				Assert.True(RunFor(b, 5, () => fly.transform.position.y <= ground + 0.01f), id + " never landed");
				Assert.True(RunFor(b, 5, () => fly.transform.position.y > ground + 1), id + " never jumped again");
				fly.Health.IsInvulnerable = false;
				fly.Health.Kill();
			}
		}
	}

	// A marine that gets through to the player takes its mariners along: none is left behind to
	// hold up the wave.
	[Fact]
	public void MarineThatGetsThroughTakesItsMariners()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			// behind the bees, out of their fire
			var marine = SpawnFly(-9, 2, "fly_marine");
			Assert.True(RunFor(b, 5, () => !marine.gameObject.activeInHierarchy));
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<FlyMariner>(), m => m.gameObject.activeInHierarchy);
		}
	}

	// A marine killed and back in its pool opens its hatches again when it is reused.
	[Fact]
	public void ReusedMarineOpensItsHatches()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var marine = (FlyMarine)SpawnFly(6, 2, "fly_marine");
			marine.Health.Kill();
			Assert.True(RunFor(b, 5, () => !marine.gameObject.activeInHierarchy));
			Assert.Same(marine, SpawnFly(6, 2, "fly_marine"));
			var shut = marine.Hatches.Select(h => h.transform.localRotation).ToArray();
			Assert.True(RunFor(b, 2, () => marine.Hatches.All(h => h.transform.localRotation != shut[marine.Hatches.IndexOf(h)])));
		}
	}

	// Job 3: each level's bee fires its weapon at a fly in range and hurts it.
	[Fact]
	public void EveryBeeWeaponHurtsAFlyInRange()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			for (int level = 2; level <= 6; level++)
			{
				Assert.Equal(3, Player.SwapBees(level));
				b.Run("wait 0.1");
				var bee = Player.Bees[0];
				Assert.Equal(level, ((BeeController)bee).Level);
				var fly = SpawnFly(0, bee.transform.position.y);
				fly.Health.IsInvulnerable = false;
				float full = fly.Health.Value;
				Assert.True(RunFor(b, 4, () => !fly.Health.IsAlive || fly.Health.Value < full), "level " + level + " did not hurt the fly");
			}
		}
	}

	// Job 3: the flamethrower's flames hurt by the weapon's configured damage.
	[Fact]
	public void FlamethrowerHurtsByItsDamage()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			DataManager.GetBeeData().Weapons["FLAMETHROWER"].Damage = 10;
			Player.SwapBees(4);
			b.Run("wait 0.1");
			var fly = SpawnFly(0, Player.Bees[0].transform.position.y);
			float full = fly.Health.Value;
			Assert.True(RunFor(b, 4, () => fly.Health.Value < full));
			Assert.True(full - fly.Health.Value > 5, "a flame took " + (full - fly.Health.Value));
		}
	}

	// Job 3: of two flies ahead a bee turns to the nearer, though the farther came first.
	[Fact]
	public void BeeAimsAtTheNearerFly()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var bee = (BeeController)Player.Bees[0];
			SpawnFly(0, 0);
			SpawnFly(0, 0);
			// the first fly the search meets is put farther away
			var flies = UnityEngine.Object.FindObjectsOfType<FlyBase>();
			FlyBase far = flies[0], near = flies[1];
			far.Health.IsInvulnerable = near.Health.IsInvulnerable = true;
			RunFor(b, 1.5f, () =>
			{
				Vector3 p = bee.Weapon.FiringPoint.position;
				far.transform.position = p + new Vector3(12, 1.5f);
				near.transform.position = p + new Vector3(4, -0.8f);
				return false;
			});
			Assert.True(bee.transform.right.y < 0, "aims at the farther fly");
		}
	}

	// Job 3: a bee that dies counts as lost and the next bee of the pool takes its anchor.
	[Fact]
	public void DeadBeeIsReplacedFromThePool()
	{
		using (var b = new BattleGame())
		{
			HoldWave();
			int pool = Player.BeePoolSize;
			Assert.True(pool > 0);
			var bee = Player.Bees[0];
			bee.Health.Kill();
			b.Run("wait 0.2");
			Assert.Equal(1, GC.Stats.BeesLost);
			Assert.Contains("TimerText", b.Run("screen"));
			float respawn = DataManager.GetWeeklyChallengeData().BeeRespawnTime;
			Assert.True(RunFor(b, respawn + 1, () => Player.RealBeeCount == 3));
			Assert.Equal(pool - 1, Player.BeePoolSize);
		}
	}

	// Job 4: a tap on a charged bee uses its ability: grenade, cannon, molotov, barrage,
	// bombardment, each sending its own shots.
	[Fact]
	public void TappingAChargedBeeUsesItsAbility()
	{
		string[] shots = { "Grenade", "SniperCharge", "Molotov", "MinigunBarrage", "MissileBombardment" };
		using (var b = new BattleGame())
		{
			// the developer key A charges the abilities in a debug build
			Debug.isDebugBuild = true;
			GC.FlySpawner.ClearQueue();
			for (int level = 2; level <= 6; level++)
			{
				Player.SwapBees(level);
				b.Run("wait 0.1", "key A");
				var bee = Player.Bees[0];
				int uses = GC.Stats.BeeAbilityUses;
				Vector3 p = bee.transform.position;
				b.Run(Touch(p.x, p.y));
				Assert.Equal(uses + 1, GC.Stats.BeeAbilityUses);
				string shot = shots[level - 2] + "(Clone)";
				Assert.True(RunFor(b, 1, () => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == shot && t.gameObject.activeInHierarchy)), shot);
			}
		}
	}

	// Job 4: a bee whose weapon has no firing point fires its cannon, barrage and bombardment
	// from the weapon anchor.
	[Fact]
	public void AbilitiesFireWithoutAFiringPoint()
	{
		using (var b = new BattleGame())
		{
			Debug.isDebugBuild = true;
			GC.FlySpawner.ClearQueue();
			foreach (int level in new[] { 3, 5, 6 })
			{
				Player.SwapBees(level);
				b.Run("wait 0.1", "key A");
				var bee = (BeeController)Player.Bees[0];
				bee.Weapon.FiringPoint = null;
				Vector3 p = bee.transform.position;
				b.Run(Touch(p.x, p.y), "wait 0.7");
			}
			Assert.Empty(EngineHost.Exceptions);
			Assert.Equal(3, GC.Stats.BeeAbilityUses);
		}
	}

	// Job 4: outside a debug build the key A charges no ability.
	[Fact]
	public void KeyAChargesNoAbilityInAPlayersBuild()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			b.Run("wait 0.1", "key A");
			Assert.False(((BeeController)Player.Bees[0]).CanUseAbility);
		}
	}

	// Job 5: the tap weapons: melee hurts the fly under the tap; keys 2-4 switch; the automatic
	// fires while held; the penetrating charges (zoom, slowdown) and fires on release; spent rounds
	// come back.
	[Fact]
	public void TapWeaponsFireSwitchAndReload()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var wc = Player.WeaponController;
			Assert.Equal(WeaponType.MELEE, wc.CurrentWeapon.Stats.GetWeaponType());
			var fly = SpawnFly(-9, -1.5f);
			float full = fly.Health.Value;
			int rounds = wc.CurrentWeapon.RoundsInClip;
			b.Run(Touch(fly.transform.position.x, fly.transform.position.y));
			Assert.True(fly.Health.Value < full || !fly.Health.IsAlive);
			Assert.Equal(rounds - 1, wc.CurrentWeapon.RoundsInClip);

			b.Run("key Alpha2");
			Assert.Equal(WeaponType.AUTOMATIC, wc.CurrentWeapon.Stats.GetWeaponType());
			rounds = wc.CurrentWeapon.RoundsInClip;
			b.Run(Touch(4, 2, 4, 2, 0.5f));
			Assert.True(wc.CurrentWeapon.RoundsInClip < rounds - 1);
			Assert.True(RunFor(b, 10, () => wc.CurrentWeapon.RoundsInClip == wc.CurrentWeapon.MaxRoundsInClip));

			b.Run("key Alpha3");
			Assert.Equal(WeaponType.PENETRATING, wc.CurrentWeapon.Stats.GetWeaponType());
			rounds = wc.CurrentWeapon.RoundsInClip;
			fly = SpawnFly(3, -1);
			full = fly.Health.Value;
			Input.HostMouse(Camera.main.WorldToScreenPoint(fly.transform.position), true);
			b.Run("wait 1.5");
			Assert.True(Time.timeScale < 0.5f, "no slowdown while charging");
			Assert.True(Camera.main.GetComponent<tk2dCamera>().ZoomFactor > 1.5f, "no zoom while charging");
			// the hold follows the fly, then lets go
			Input.HostMouse(Camera.main.WorldToScreenPoint(fly.transform.position), true);
			b.Game.Host.Frame();
			Input.HostMouse(Camera.main.WorldToScreenPoint(fly.transform.position), false);
			b.Run("wait 0.1");
			Assert.Equal(rounds - 1, wc.CurrentWeapon.RoundsInClip);
			Assert.True(fly.Health.Value < full || !fly.Health.IsAlive, "the charged shot missed");

			// the camera zooms back out first: a fly out of view takes no damage
			b.Run("key Alpha4", "wait 0.5");
			Assert.Equal(WeaponType.EXPLOSIVE, wc.CurrentWeapon.Stats.GetWeaponType());
			// behind the bees, out of their fire, and away from the first fly
			fly = SpawnFly(-9, 4);
			full = fly.Health.Value;
			b.Run(Touch(-9, 4), "wait 0.3");
			Assert.True(fly.Health.Value < full || !fly.Health.IsAlive, "the explosive missed");

			// the HUD's slot of the first equipped weapon, then key 1 back to melee
			b.Run("tap WeaponSlot1");
			Assert.Same(wc.GetWeaponByType(Profile.GetInventory().EquippedWeapons[0]), wc.CurrentWeapon);
			b.Run("key Alpha1");
			Assert.Equal(WeaponType.MELEE, wc.CurrentWeapon.Stats.GetWeaponType());
		}
	}

	// Job 5: held past its spread delay, the automatic's shots scatter only a little at first.
	[Fact]
	public void AutomaticSpreadGrowsGradually()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			b.Run("key Alpha2", Touch(4, 2, 4, 2, 0.5f));
			var puffs = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == "PuffEffect(Clone)" && t.gameObject.activeInHierarchy).ToList();
			Assert.True(puffs.Count > 4);
			Assert.All(puffs, t => Assert.True(Vector2.Distance(t.position, new Vector2(4, 2)) < 0.4f));
		}
	}

	static ItemBase Drop(string path, float x)
	{
		var item = PoolingSystem.Instance.Get<ItemBase>(path, new Vector3(x, 1, 0));
		item.Setup(Vector3.zero);
		return item;
	}

	/// <summary>A tap on the item: its effect runs and its announcement (with its sprite) is made.</summary>
	static void PickUp(BattleGame b, ItemBase item)
	{
		Vector3 p = item.transform.position;
		b.Run(Touch(p.x, p.y), "wait 0.3");
		Assert.Empty(EngineHost.Exceptions);
	}

	// Job 6: items the loot table drops fall in and a tap picks them; each kind's effect.
	[Fact]
	public void DroppedItemsArePickedByTapping()
	{
		using (var b = new BattleGame())
		{
			HoldWave();
			GC.ItemSpawner.AddToQueue(true, 1, 1);
			ItemBase dropped = null;
			Assert.True(RunFor(b, 3, () => (dropped = UnityEngine.Object.FindObjectsOfType<ItemBase>().FirstOrDefault(i => i.gameObject.activeInHierarchy)) != null));
			int gathered = GC.Stats.CollectableItemsGathered;
			PickUp(b, dropped);
			Assert.Equal(gathered + 1, GC.Stats.CollectableItemsGathered);

			var bee = Player.Bees[0];
			bee.Health.Hurt(bee.Health.Maximum / 2, null, null, DamageType.GOD);
			float hurt = bee.Health.Value;
			PickUp(b, Drop("Items/ItemHealthPack", 0));
			Assert.True(bee.Health.Value > hurt);

			var auto = Player.WeaponController.GetWeaponByType(WeaponType.AUTOMATIC);
			auto.RoundsInClip = 0;
			PickUp(b, Drop("Items/ItemAmmoCrate", 1));
			Assert.Equal(auto.MaxRoundsInClip, auto.RoundsInClip);

			var fly = SpawnFly(3, 1);
			PickUp(b, Drop("Items/ItemBomb", 2));
			b.Run("wait 0.1");
			Assert.False(fly.Health.IsAlive);

			PickUp(b, Drop("Items/ItemDamageBoost", 0));
			Assert.True(Player.HasDamageBonus);
			PickUp(b, Drop("Items/ItemLootBoost", 1));
			Assert.True(Player.HasLootBonus);
			int honey = Player.Honey;
			PickUp(b, Drop("Items/ItemHoneyLoot", 2));
			Assert.Equal(honey + 100, Player.Honey); // 50, doubled by the loot bonus
			PickUp(b, Drop("Items/ItemSlowdown", 0));
			Assert.True(Player.HasSlowdown);
			Assert.Equal(gathered + 8, GC.Stats.CollectableItemsGathered);
		}
	}

	// A multiplier shows its hundredths only when they are not zero.
	[Fact]
	public void MultiplierShowsItsHundredths()
	{
		Assert.Equal("1.25x", BattleUtility.FormatMultiplier(1.25f));
		Assert.Equal("1.5x", BattleUtility.FormatMultiplier(1.5f));
	}

	// Job 6: a bomb drawn at twice its size still blasts only its own range (it does not scale
	// with its transform).
	[Fact]
	public void ScaledBombBlastsItsOwnRange()
	{
		using (var b = new BattleGame())
		{
			HoldWave();
			var fly = SpawnFly(-8.5f, 1.5f, "fly_colonel");
			var bomb = Drop("Items/ItemBomb", -4.5f);
			bomb.transform.localScale = Vector3.one * 2;
			PickUp(b, bomb);
			Assert.Equal(fly.Health.Maximum, fly.Health.Value);
		}
	}

	// Job 7: each booster dragged from its slot onto the field is used there (barrel, scythe,
	// wrecking ball), kills a fly and is taken from the stock; one dropped back on its slot returns.
	[Fact]
	public void BoostersDraggedFromTheirSlots()
	{
		using (var b = new BattleGame(false))
		{
			b.Run("tap PlayButton", "wait 0.5");
			GC.FlySpawner.ClearQueue();
			// flies slowed as by the slow-down item, so the barrel's fuse burns down beside them
			Player.SlowdownDuration = 30;
			var inv = Profile.GetInventory();
			for (int slot = 0; slot < 3; slot++)
			{
				var type = inv.EquippedItems[slot];
				int stock = inv.GetItemCount(type);
				// behind the bees, out of their fire; the wrecking ball's pivot hangs 4 above it
				var fly = SpawnFly(-8.5f, 0);
				b.Run(Touch(3 + 2 * slot, -5, -8.8f, type == UsableItemType.WRECKING_BALL ? 4 : 0, 0.1f));
				Assert.Equal(stock - 1, inv.GetItemCount(type));
				Assert.Equal(1, GC.Stats.GetItemUseCount(type));
				Assert.True(RunFor(b, 3, () => !fly.Health.IsAlive), type + " killed nothing");
			}
			// the scythe's and the ball's kills count as the boosters' (the barrel's blast counts none)
			Assert.True(GC.Stats.ItemKills >= 2);
			// the scythe rolls off to the left and goes back to its pool
			Assert.True(RunFor(b, 10, () => !UnityEngine.Object.FindObjectsOfType<UsableItemScythe>().Any(s => s.gameObject.activeInHierarchy)), "the scythe rolls on");
			// picked up and put back: nothing used
			var back = inv.EquippedItems[0];
			int left = inv.GetItemCount(back);
			b.Run(Touch(3, -5, 3, -5, 0.1f));
			Assert.Equal(left, inv.GetItemCount(back));
		}
	}

	// Job 7: a slot whose boosters are spent gives no more, Left Shift held or not.
	[Fact]
	public void SpentBoosterSlotGivesNoMore()
	{
		using (var b = new BattleGame(false))
		{
			b.Run("tap PlayButton", "wait 0.5");
			GC.FlySpawner.ClearQueue();
			var inv = Profile.GetInventory();
			var type = inv.EquippedItems[0];
			for (int i = 0; i < 3; i++)
				b.Run(Touch(3, -5, -8.8f, 0, 0.1f));
			int stock = inv.GetItemCount(type);
			Input.HostKey(KeyCode.LeftShift);
			b.Run(Touch(3, -5, -8.8f, 0, 0.1f));
			Assert.Equal(stock, inv.GetItemCount(type));
			Assert.Equal(3, GC.Stats.GetItemUseCount(type));
		}
	}

	// Job 3: a bee that ran dry is whipped by a tap: reloaded at once, counted.
	[Fact]
	public void TappingAReloadingBeeWhipsIt()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var bee = (BeeController)Player.Bees[0];
			// in the bee's range, far enough not to reach it before its clip is spent
			var fly = SpawnFly(8, bee.transform.position.y);
			fly.Health.IsInvulnerable = true;
			Assert.True(RunFor(b, 8, () => bee.IsReloading && !bee.IsHurt));
			// firing charged the ability, which a tap uses first; the next tap whips
			Vector3 p = bee.transform.position;
			b.Run(Touch(p.x, p.y));
			if (GC.Stats.BeeWhipped == 0)
			{
				Assert.Equal(1, GC.Stats.BeeAbilityUses);
				p = bee.transform.position;
				b.Run(Touch(p.x, p.y));
			}
			Assert.Equal(1, GC.Stats.BeeWhipped);
			Assert.False(bee.IsReloading);
		}
	}

	// Job 3: a bee out of rounds falls back behind its anchor while it reloads.
	[Fact]
	public void ReloadingBeeFallsBack()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var bee = (BeeController)Player.Bees[0];
			Transform anchor = bee.transform.parent;
			SpawnFly(8, anchor.position.y).Health.IsInvulnerable = true;
			Assert.True(RunFor(b, 8, () => bee.IsReloading));
			RunFor(b, 2, () => !bee.IsReloading);
			Assert.True(bee.transform.position.x < anchor.position.x, "the reloading bee went forward");
		}
	}

	// Job 3: a bee that fired long with the field ahead clear heats up and advances; its anchor's
	// ReturnButton calls it back (after the ability, which a charged bee uses first).
	[Fact]
	public void HeatedBeeIsCalledBackToItsAnchor()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var fly = SpawnFly(8, 0);
			fly.Health.IsInvulnerable = true;
			// the fly stays beyond the heat's danger zone
			Assert.True(RunFor(b, 60, () => { fly.transform.position = new Vector3(8, 0, 0); return Player.BeeAnchors.Any(a => a.CurrentBee.HeatLevel > 0); }));
			Assert.Contains("ReturnButton", b.Run("screen"));
			BeeAnchor anchor = Player.BeeAnchors.First(a => a.CurrentBee.HeatLevel > 0);
			BeeController bee = anchor.CurrentBee;
			Assert.True(RunFor(b, 3, () => bee.transform.position.x > anchor.transform.position.x + 1));
			Vector3 p = anchor.transform.position;
			b.Run(Touch(p.x, p.y));
			if (GC.Stats.BeeWhipped == 0)
				b.Run(Touch(p.x, p.y));
			Assert.Equal(1, GC.Stats.BeeWhipped);
			Assert.Equal(0, bee.HeatLevel);
			Assert.True(RunFor(b, 3, () => Mathf.Abs(bee.transform.position.x - anchor.transform.position.x) < 0.5f));
		}
	}

	// A tap on a bee that can neither be whipped nor use its ability goes on to the player's
	// weapon.
	[Fact]
	public void TapOnAnIdleBeeFiresTheWeapon()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			var bee = (BeeController)Player.Bees[0];
			Assert.False(bee.IsReloading || bee.CanUseAbility || bee.HeatLevel > 0);
			var melee = Player.WeaponController.CurrentWeapon;
			int rounds = melee.RoundsInClip;
			Vector3 p = bee.transform.position;
			b.Run(Touch(p.x, p.y));
			Assert.Equal(0, GC.Stats.BeeWhipped);
			Assert.Equal(rounds - 1, melee.RoundsInClip);
		}
	}

	// A bee's grenade thrown into an empty field is no fly: the kill count stays.
	[Fact]
	public void BeeGrenadeIsNoKill()
	{
		using (var b = new BattleGame())
		{
			GC.FlySpawner.ClearQueue();
			Debug.isDebugBuild = true;
			GC.FlySpawner.KillAllFlies();
			Player.SwapBees(2);
			b.Run("wait 0.2", "key A");
			int kills = GC.FlySpawner.KillCount;
			var bee = (BeeController)Player.Bees[0];
			Assert.True(bee.CanUseAbility, "level " + bee.Level + " hurt " + bee.IsHurt + " state " + GC.GameState);
			Vector3 p = bee.transform.position;
			b.Run(Touch(p.x, p.y));
			Assert.Equal(1, GC.Stats.BeeAbilityUses);
			b.Run("wait 3");
			Assert.Equal(kills, GC.FlySpawner.KillCount);
		}
	}

	// A spinning grenade still flies its arc, forward and up, not round in a spiral; a turned
	// flame (the molotov's ring) flies the direction it is given.
	[Fact]
	public void TurnedShotsKeepTheirPaths()
	{
		using (var b = new BattleGame())
		{
			var grenade = PoolingSystem.Instance.Get<ProjectileGrenade>("Battle/BeeWeapons/Grenade", Vector3.zero);
			grenade.SpinSpeed = new Vector2(720, 720);
			grenade.Setup(new Vector2(8, 6), 30, null, false);
			var flame = PoolingSystem.Instance.Get<RainbowBlastProjectile>("Battle/BeeWeapons/FlamethrowerEffect", Vector3.zero, Quaternion.Euler(0, 0, 90));
			flame.Setup(0, 1, 1.5f, Vector3.right);
			b.Run("wait 0.25");
			Vector3 p = grenade.transform.position;
			Assert.True(p.x > 1.5f && p.y > 0.8f, p.ToString());
			p = flame.transform.position;
			Assert.True(p.x > 0.2f && Mathf.Abs(p.y) < 0.05f, p.ToString());
		}
	}
}
