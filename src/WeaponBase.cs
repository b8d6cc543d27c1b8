/*
 * Weapons that turn held pointer input into rounds fired at a point, damage Health components
 * inside a circle, refill their clip over time and record use and kill statistics.
 * WeaponController builds one weapon per type from the profile's progress, holds the current one,
 * switches on number keys or falls back to melee when the current one is unavailable, and ticks
 * every weapon each frame. The caller sends UseWeapon while input is held and Update once per
 * tick; Update ends a firing sequence once no UseWeapon arrived in the previous frame, and that
 * end is what releases charged melee and sniper shots. Subclasses override UseWeapon and the
 * firing start and end hooks to change when DefaultFire runs, and all weapons share the static
 * TargetMask set in Setup.
 */
using UnityEngine;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using WellFired;
using BriraVel;
using System;
using System.Linq;

public abstract class WeaponBase
{
		/// <summary>
		/// Kept as a float so melee can refill fractional rounds each tick; RoundsInClip floors it.
		/// </summary>
		protected float _roundsInClip;
		/// <summary>
		/// Seconds left before a ranged reload adds its next single round; it can go slightly
		/// negative by up to one tick.
		/// </summary>
		protected float _reloadCooldown;
		protected bool _firingStarted = false;
		protected Vector2 _chargePoint;
		/// <summary>
		/// Reused buffer for OverlapCircleNonAlloc, so at most 64 colliders are reported per shot.
		/// </summary>
		protected Collider2D[] _hits = new Collider2D[64];
		/// <summary>
		/// Frame of the latest UseWeapon call; Update compares it with the current frame to detect
		/// that input was released.
		/// </summary>
		protected int _lastHoldFrame = -1;
		/// <summary>
		/// float.MaxValue makes Time.time minus it negative, so ChargeDuration clamps to 0 whenever
		/// no charge is running.
		/// </summary>
		protected float _chargeStartTime = float.MaxValue;

		public Action OnFire;

		#region Properties

		public float AffectRadius { get; protected set; }

		public float SpreadRadius { get; protected set; }

		public float SpreadDelay { get; protected set; }

		public float SpreadTime { get; protected set; }

		public Interpolate.Function SpreadEaser { get; private set; }

		public float ChargeDelay { get; protected set; }

		public float ChargeTime { get; protected set; }

		public float ChargeRadius { get; protected set; }

		public float ChargeModifier { get; protected set; }

		public float ChargeDuration { get { return Mathf.Max(0.0f, Time.time - _chargeStartTime); } }

		/// <summary>
		/// For example ChargeDelay 0.2, ChargeTime 1 and a 0.7 second charge give (0.7 - 0.2) / 1 =
		/// 0.5; a ChargeTime of 0 always gives 0.
		/// </summary>
		public float ChargeProgress { get { return (ChargeTime > 0.0f) ? Mathf.Clamp((ChargeDuration - ChargeDelay) / ChargeTime, 0, 1.0f) : 0.0f; } }

		/// <summary>
		/// For example AffectRadius 1, ChargeRadius 2 and progress 0.5 give a radius of 2.
		/// </summary>
		public float ChargedAffectRadius { get { return AffectRadius + ChargeProgress * ChargeRadius; } }

		public float Damage { get; protected set; }

		public float MinDamage { get; protected set; }

		public Interpolate.Function DamageEaser { get; private set; }

		public float KickForce { get; protected set; }

		public float PenetrationRatio { get; protected set; }

		public int RoundsPerSecond { get; protected set;  }

		/// <summary>
		/// Seconds between rounds; 0 here makes UseWeapon fire one round per press only.
		/// </summary>
		public float FireRate { get { return RoundsPerSecond == 0 ? 0 : 1f / RoundsPerSecond; } }

		public int MaxRoundsInClip { get; protected set; }

		public int RoundsInClip
		{
				get { return Mathf.FloorToInt(_roundsInClip); }
				set { _roundsInClip = value; }
		}

		public float RoundsInClipRaw { get { return _roundsInClip; } }

		public float CurrentClipRatio
		{
				get
				{
						// A clip size of 0 reports a full clip.
						return MaxRoundsInClip != 0 ? (float)RoundsInClip / (float)MaxRoundsInClip : 1.0f;
				}
		}

		public bool IsMelee { get { return Stats.GetWeaponType() == WeaponType.MELEE; } }

		public float TimeSinceFire { get; protected set; }

		public float ReloadTimeInSeconds { get; protected set; }

		/// <summary>
		/// Rounds per second used by the continuous melee refill; for example 10 rounds over 2
		/// seconds gives 5.
		/// </summary>
		public float ReloadRate
		{
				get
				{
						return BriraVel.Utility.Approximately(ReloadTimeInSeconds, 0.0f) ?
								0 :
								MaxRoundsInClip / ReloadTimeInSeconds;
				}
		}

		/// <summary>
		/// Seconds per round for the ranged refill, scaled by the global modifier; for example 2
		/// seconds, 10 rounds and modifier 1 give 0.2.
		/// </summary>
		public float ReloadTimePerRound
		{
				get
				{
						return BriraVel.Utility.Approximately(MaxRoundsInClip, 0.0f) ?
								0 :
								ReloadTimeInSeconds / MaxRoundsInClip * GameController.Instance.ReloadTimeModifier;
				}
		}

		/// <summary>
		/// Ranged weapons wait one second after their last shot before refilling; melee refills at
		/// once.
		/// </summary>
		public float ReloadDelay
		{
				get { return IsMelee ? 0 : 1.0f; }
		}

		public string FireEffect { get; protected set; }

		public string SoundEffect { get; protected set; }

		public string HitSoundEffect { get; protected set; }

		public bool PuffEffectDisabled { get; protected set; }

		public float CurrentCooldown { get; protected set; }

		/// <summary>
		/// Melee counts as available even when empty, which keeps it usable as the fallback weapon.
		/// </summary>
		public bool IsAvailable { get { return IsMelee || RoundsInClip > 0; } }

		public WeaponStats Stats { get; private set; }

		#endregion

		protected WeaponBase(WeaponStats stats)
		{
				Stats = stats;
				// Starts as if the last shot was long ago, so the reload delay has already passed.
				TimeSinceFire = 1e6f;
				UpdateParamaters();
		}

		/// <summary>
		/// Reloads every stat from Stats using index 0 for each getter and refills the clip.
		/// DamageEaser is only assigned for non-linear types; while it is null CalculateDamage
		/// applies full Damage at any distance.
		/// </summary>
		public void UpdateParamaters()
		{
				WeaponData wd = Stats.GetWeaponData(0);
				Damage = Stats.GetDamage(0);
				if (wd.DamageEaser != Interpolate.EaseType.Linear)
						DamageEaser = Interpolate.Ease(wd.DamageEaser);
				KickForce = wd.KickForce;
				FireEffect = wd.FireEffect;
				SoundEffect = wd.SoundEffect;
				HitSoundEffect = wd.HitSoundEffect;
				PenetrationRatio = wd.PenetrationRatio;
				MaxRoundsInClip = Stats.GetRounds(0);
				_roundsInClip = MaxRoundsInClip;
				_reloadCooldown = 0;
				RoundsPerSecond = wd.RoundsPerSecond;
				ReloadTimeInSeconds = Stats.GetReload(0);
				ChargeDelay = wd.ChargeDelay;
				ChargeTime = wd.ChargeTime;
				ChargeRadius = wd.ChargeRadius;
				ChargeModifier = wd.ChargeModifier;
				AffectRadius = wd.AffectRadius;
				SpreadRadius = wd.SpreadRadius;
				SpreadDelay = wd.SpreadDelay;
				SpreadTime = wd.SpreadTime;
				SpreadEaser = Interpolate.Ease(wd.SpreadEaser);
		}

		public virtual void Update(float elapsedTime)
		{
				// Refilling only runs once the reload delay has passed since the last shot and the
				// clip is not full.
				if (TimeSinceFire >= ReloadDelay && RoundsInClip < MaxRoundsInClip)
				{
						if (IsMelee)
						{
								// Melee refills continuously, but only while no charge is in
								// progress.
								if (BriraVel.Utility.Approximately(ChargeProgress, 0))
								{
										_roundsInClip = Mathf.Clamp(_roundsInClip + ReloadRate * elapsedTime, 0, MaxRoundsInClip);    
								}
						}
						else
						{
								// A ranged weapon adds one whole round as soon as the cooldown
								// runs out, then waits ReloadTimePerRound before the next one.
								if (_reloadCooldown <= 0.0f)
								{
										_reloadCooldown += ReloadTimePerRound;
										_roundsInClip++;
								}
								else
								{
										_reloadCooldown -= elapsedTime;
								}
						}

						// This branch is entered only while the clip was short, so the sound plays
						// once, on the tick that fills it.
						if (RoundsInClip == MaxRoundsInClip && !IsMelee && !GameController.Instance.HasFinished)
								MasterAudio.PlaySound("GunReload");
				}

				CurrentCooldown -= elapsedTime;
				TimeSinceFire += elapsedTime;

				if(_firingStarted == true)
				{
						// The && binds first: the sequence ends when a weapon with a fire rate
						// runs dry, or when UseWeapon was not called in the previous frame.
						if(RoundsInClip < 1 && FireRate > 0f || _lastHoldFrame < Time.frameCount - 1)
						{
								OnFiringEnd();

								_firingStarted = false;
						}
				}
		}

		/// <summary>
		/// A fresh press (holdTime 0) clears the cooldown so the first round fires at once, and
		/// weapons with FireRate 0 fire only on that press. The loop fires as many rounds as the
		/// cooldown allows; with FireRate 0.1 and cooldown -0.25 it goes -0.15, -0.05, 0.05, 0.15
		/// and fires 4 rounds.
		/// </summary>
		public virtual void UseWeapon(Vector2 inputPosition, float holdTime)
		{
				
				_lastHoldFrame = Time.frameCount;
				_chargePoint = CalculateFirePosition(inputPosition, holdTime);

				if (BriraVel.Utility.Approximately(holdTime, 0))
						CurrentCooldown = 0;

				if (BriraVel.Utility.Approximately(FireRate, 0) && holdTime > 0)
						return;

				while (CurrentCooldown <= FireRate && UseRound() == true)
				{
						// The fallback of 1 ends the loop after one round when FireRate is 0.
						CurrentCooldown += FireRate > 0 ? FireRate : 1;

						DefaultFire(false, false, "FX/PuffEffect");
				}

				// Raised on every call, even when no round was fired.
				if (OnFire != null)
						OnFire();
		}

		/// <summary>
		/// Spawns effects, then damages every collider on TargetMask inside the charged radius
		/// around the fire point.
		/// </summary>
		protected void DefaultFire(bool useHitPosition = false, bool forcePenetration = false, string puffPrefab = "FX/PuffEffect", DamageType damageType = DamageType.PIERCE)
		{
				// Spawn FX
				if (!String.IsNullOrEmpty(FireEffect))
						PoolingSystem.Instance.Get(FireEffect, _chargePoint, Utility.RandomRotation(), PoolType.DEFAULT);

				// Play weapon sound
				PlayFireSound();

				// Spawn puff
				if (!PuffEffectDisabled)
				{
						Transform puff = PoolingSystem.Instance.Get<Transform>(puffPrefab, _chargePoint, Utility.RandomRotation(), PoolType.DEFAULT);
						// The puff is never scaled below 1.
						puff.localScale = Vector3.one * Mathf.Max(1, ChargedAffectRadius);
				}

				GameController.SafeShakeCamera(Damage * 0.025f + ChargeProgress * 0.5f);
				
				int hits = Physics2D.OverlapCircleNonAlloc(_chargePoint, ChargedAffectRadius, _hits, WeaponController.TargetMask);
				if (hits > 0)
				{
						if(!String.IsNullOrEmpty(HitSoundEffect))
								MasterAudio.PlaySound(HitSoundEffect);

						// For example progress 0.5 and ChargeModifier 3 give 1 + 0.5 * 2 = 2 and
						// knockback sqrt(2), about 1.41; a modifier below 1 leaves the multiplier
						// at 1.
						float chargeMultiplier = 1f + Mathf.Max(0, ChargeProgress * (ChargeModifier - 1));
						float knockbackMultiplier = Mathf.Sqrt(chargeMultiplier);

						int killCount = 0;
						for (int t = 0; t < hits; ++t)
						{
								// Skip if non-penetrating
								if (t > 0 && !forcePenetration && UnityEngine.Random.value >= PenetrationRatio)
										continue;

								Health other = _hits[t].GetComponent<Health>();
								if (other != null)
								{
										// Knockback always points along negative x, whatever the
										// hit's position.
										Vector2 force = -Vector2.right * KickForce * 10.0f * knockbackMultiplier;
										float damage = CalculateDamage(_chargePoint, _hits[t].transform.position) * chargeMultiplier;
					
										Vector3 hitPosition = useHitPosition ? _hits[t].transform.position : (Vector3)_chargePoint;
										// A kill is counted when Hurt returns true.
										if (other.Hurt(damage, hitPosition, force, damageType))
												killCount++;
								}
						}

						if (IsMelee)
						{
								GameController.Instance.Stats.MeleeKills += killCount;
								if (killCount > GameController.Instance.Stats.MeleeKillsAtOnce)
										GameController.Instance.Stats.MeleeKillsAtOnce = killCount;
						}
						else
						{
								GameController.Instance.Stats.WeaponKills += killCount;
								if (killCount > GameController.Instance.Stats.WeaponKillsAtOnce)
										GameController.Instance.Stats.WeaponKillsAtOnce = killCount;
						}
				}
		}

		/// <summary>
		/// Fails with an empty-clip sound for ranged weapons when the clip is empty and ammo is
		/// limited. Otherwise it spends a round, resets TimeSinceFire, which delays the refill,
		/// records the use and starts the firing sequence.
		/// </summary>
		protected bool UseRound()
		{
				if (RoundsInClip < 1 && !GameController.Instance.UnlimitedAmmo)
				{
						if (!IsMelee)
								MasterAudio.PlaySound("GunEmpty");

						return false;
				}
	
				if (!GameController.Instance.UnlimitedAmmo)
						_roundsInClip--;

				TimeSinceFire = 0;

				if (IsMelee)
						GameController.Instance.Stats.MeleeUses++;
				else
						GameController.Instance.Stats.WeaponUses++;
	
				OnFiringStart();
		
				GameController.SafeShakeCamera(Damage * 0.02f);
				return true;
		}

		/// <summary>
		/// For example Damage 100 with the easer returning 40 at that distance gives 60; the result
		/// never drops below 25% of Damage.
		/// </summary>
		protected float CalculateDamage(Vector2 firePos, Vector2? flyPos = null)
		{
				float damage = Damage;
				if (DamageEaser != null && flyPos != null)
				{
						float distance = Vector2.Distance(firePos, flyPos.Value);
						damage = Mathf.Max(Damage * 0.25f, Damage - DamageEaser(0.0f, Damage, distance, AffectRadius));
				}

				return damage;
		}

		protected Vector2 CalculateFirePosition(Vector2 inputPosition, float holdTime)
		{	
				// No spread until the hold time passes SpreadDelay, or when SpreadRadius is 0.
				if (holdTime <= SpreadDelay || SpreadRadius == 0.0f)
						return inputPosition;
		
				// A SpreadTime of 0 sets both duration and elapsed time to 1, so the easer is read
				// at its end point; otherwise it runs over SpreadTime starting after the delay.
				float duration = BriraVel.Utility.Approximately(SpreadTime, 0.0f) ? 1.0f : SpreadDelay + SpreadTime;
				float spreadTime = BriraVel.Utility.Approximately(SpreadTime, 0.0f) ? duration : holdTime - SpreadDelay;
		
				float spreadOffset = SpreadEaser(0.0f, SpreadRadius, spreadTime, duration);
				inputPosition += UnityEngine.Random.insideUnitCircle * spreadOffset;
		
				return inputPosition;
		}

		protected virtual void PlayFireSound()
		{
				if (!String.IsNullOrEmpty(SoundEffect))
						MasterAudio.PlaySound(SoundEffect);
		}

		protected virtual void OnFiringStart()
		{
				// Only the first round of a sequence records the charge start; later rounds keep
				// it.
				if (_firingStarted == true)
						return;

				_firingStarted = true;
				_chargeStartTime = Time.time;
		}

		protected virtual void OnFiringEnd()
		{
				// Resets the charge start so ChargeProgress drops back to 0.
				_chargeStartTime = float.MaxValue;
		}
}

public class WeaponController
{
		public delegate void OnWeaponChangeDelegate();

		/// <summary>
		/// Static and shared by every weapon's hit tests; assigned in Setup.
		/// </summary>
		public static LayerMask TargetMask { get; private set; }

		public WeaponBase[] Weapons { get; private set; }

		public WeaponBase CurrentWeapon { get; private set; }

		public OnWeaponChangeDelegate OnWeaponChanged;

		public WeaponController()
		{
				Setup(Profile.GetWeaponProgress());
		}

		public void Setup(WeaponProgress wp)
		{
				TargetMask = LayerMask.GetMask("Fly", "Projectile", "BeeProjectile");
				// GetWeaponByType and ActivateWeapon index this array by the enum's integer value,
				// so these slot numbers must match WeaponType; slot 0 stays empty.
				Weapons = new WeaponBase[5];
				Weapons[1] = new WeaponMelee(wp.Melee);
				Weapons[2] = new WeaponAutomatic(wp.Automatic);
				Weapons[3] = new WeaponPenetrating(wp.Penetrating);
				Weapons[4] = new WeaponExplosive(wp.Explosive);
				ActivateWeapon(WeaponType.MELEE);
		}

		public WeaponBase GetWeaponByType(WeaponType type)
		{
				return Weapons[(int)type];
		}

		public bool ActivateWeapon(WeaponType type)
		{
				return ActivateWeapon((int)type);
		}

		/// <summary>
		/// Refuses out-of-range, empty or unavailable slots. OnWeaponChanged is raised before
		/// CurrentWeapon is reassigned, so handlers still see the previous weapon.
		/// </summary>
		bool ActivateWeapon(int WeaponID)
		{
		if(WeaponID < 0 || WeaponID >= Weapons.Length) {
				Debug.LogWarning("Tried to activate weapon with invalid index");
		return false;
		}
		
				WeaponBase weapon = Weapons.ArrayGet(WeaponID);
				if (weapon == null || !weapon.IsAvailable)
						return false;

				if (CurrentWeapon != weapon && OnWeaponChanged != null)
						OnWeaponChanged();

				CurrentWeapon = weapon;
				return true;
		}

		public void UseWeapon(Vector2 position, float holdTime)
		{
				if (CurrentWeapon == null)
				{
						ActivateWeapon(WeaponType.MELEE);
				}

				if (CurrentWeapon != null)
				{
						CurrentWeapon.UseWeapon(position, holdTime);
				}
		}

		public void Update(float elapsedTime)
		{
				// Oops out of ammo or weapon does not exist
				if (CurrentWeapon == null || !CurrentWeapon.IsAvailable)
				{
					// Announces and switches to melee; because melee always counts as available,
					// this normally happens once.
					GameController.Instance.Announcer.Announce(Localizator.GetValueByKey("announce_out_of_ammo"), string.Empty, null);
						ActivateWeapon(WeaponType.MELEE);
				}

				// Every weapon is ticked, so inactive weapons keep refilling and ending their
				// sequences.
				foreach (WeaponBase weapon in Weapons)
				{
						if (weapon != null)
								weapon.Update(elapsedTime);
				}

				
				// Keys 1 to 4 map straight to array slots.
				if (Input.GetKeyDown(KeyCode.Alpha1))
						ActivateWeapon(1);
				else if (Input.GetKeyDown(KeyCode.Alpha2))
						ActivateWeapon(2);
				else if (Input.GetKeyDown(KeyCode.Alpha3))
						ActivateWeapon(3);
				else if (Input.GetKeyDown(KeyCode.Alpha4))
						ActivateWeapon(4);
				
		}
}

/// <summary>
/// Uses the same cooldown loop as the base, but with no spread, and picks a blast pattern from
/// Stats.CurrentLevel for each round.
/// </summary>
public class WeaponExplosive : WeaponBase
{
		public WeaponExplosive(ExplosiveWeaponStats stats)
				: base(stats)
		{
		}

		public override void UseWeapon(Vector2 inputPosition, float holdTime)
		{
				_lastHoldFrame = Time.frameCount;
				_chargePoint = inputPosition;

				if (BriraVel.Utility.Approximately(holdTime, 0))
						CurrentCooldown = 0;

				if (BriraVel.Utility.Approximately(FireRate, 0) && holdTime > 0)
						return;

				while (CurrentCooldown <= FireRate && UseRound() == true)
				{
						CurrentCooldown += FireRate > 0 ? FireRate : 1;

						switch (Stats.CurrentLevel)
						{
						case 0:
								// Case 0 uses the generic hit with positions taken from each
								// target.
								DefaultFire(true);
								break;
						case 3:
								// Four blasts start at a random angle and step a quarter turn in
								// one random direction. Each gets up to 0.1 pi of jitter and a
								// distance of 80 to 100% of AffectRadius, and they are delayed 0,
								// 0.05, 0.1 and 0.15 seconds.
								float angle = UnityEngine.Random.Range(0, 2 * Mathf.PI);
								float dir = UnityEngine.Random.value < 0.5f ? 1.0f : -1.0f;
								for (int i = 0; i < 4; ++i)
								{
										float spreadAngle = UnityEngine.Random.Range(angle - Mathf.PI * 0.1f, angle + Mathf.PI * 0.1f);

										Vector2 vec = new Vector2(Mathf.Cos(spreadAngle), Mathf.Sin(spreadAngle));

										angle += Mathf.PI * 0.5f * dir;

										vec *= UnityEngine.Random.Range(AffectRadius * 0.8f, AffectRadius * 1.0f);

										Boom(inputPosition + vec, i * 0.05f);
								}
								break;
						default:
								Boom(inputPosition);
								break;
						}
				}
		}

		private void Boom(Vector2 position, float delay)
		{
				// Runs the blast later through Loom's main-thread queue.
				Loom.QueueOnMainThread(() => Boom(position), delay);
		}

		private void Boom(Vector2 position)
		{
				if (!String.IsNullOrEmpty(SoundEffect))
						MasterAudio.PlaySound(SoundEffect);

				BattleUtility.SpawnEffect(position, "Battle/AnnouncementBoom", Vector3.one, String.Empty, 0.0f, true, 0.4f);
				BattleUtility.SpawnEffect(position, "FX/GenericExplosion", Vector3.one * AffectRadius, SoundEffect, 0.0f, true, 1.0f);

				BattleUtility.HurtCircle(
						position,
						AffectRadius,
						WeaponController.TargetMask,
						new Vector2(Damage, Damage),
						new Vector2(KickForce * 0.5f, KickForce),
						null,
						(List<GameObject> kills) =>
						{
								int count = 0;
								for (int i = 0; i < kills.Count; ++i)
								{
										// Only kills on the Fly layer count toward weapon kill
										// statistics.
										if (kills[i].layer == LayerMask.NameToLayer("Fly"))
										{
												GameController.Instance.Stats.WeaponKills++;
												count++;
										}
								}

								if (count > GameController.Instance.Stats.WeaponKillsAtOnce)
										GameController.Instance.Stats.WeaponKillsAtOnce = count;
						}
				);
		}
}

/// <summary>
/// Hits once when a press starts. If the charge has progressed by the time input is released, it
/// hits a second time with forced penetration.
/// </summary>
public class WeaponMelee : WeaponBase
{
		ChargeIndicatorController _chargeIndicator;

		public WeaponMelee(MeleeWeaponStats stats)
				: base(stats)
		{
				// The indicator is taken from the pool once, when the weapon is built.
				_chargeIndicator = PoolingSystem.Instance.Get<ChargeIndicatorController>("Battle/TapChargeIndicator", null, null, PoolType.DEFAULT);
		}

		public override void Update(float elapsedTime)
		{
				base.Update(elapsedTime);

				if (_chargeIndicator != null)
				{
						// The indicator shows progress between the base radius and 95% of the
						// fully charged radius.
						_chargeIndicator.UpdateIndicator(_chargePoint, ChargeProgress, new Vector2(AffectRadius, AffectRadius + ChargeRadius * 0.95f));
				}
		}

		public override void UseWeapon(Vector2 inputPosition, float holdTime)
		{
				_lastHoldFrame = Time.frameCount;
				_chargePoint = inputPosition;

				if (BriraVel.Utility.Approximately(holdTime, 0))
						CurrentCooldown = 0;

				// Only a new sequence fires; further UseWeapon calls while held just keep the
				// sequence and its charge alive.
				if ((RoundsInClip > 0 || GameController.Instance.UnlimitedAmmo) && _firingStarted == false)
						OnFiringStart();
		}

		protected override void OnFiringStart()
		{
				base.OnFiringStart();

				Fire();
		}

		protected override void OnFiringEnd()
		{
				// An uncharged release adds no second hit.
				if (ChargeProgress > 0.0f)
						Fire();

				base.OnFiringEnd();
		}

		void Fire()
		{
				if (!GameController.Instance.UnlimitedAmmo)
						_roundsInClip = Mathf.Max(0, ChargeProgress > 0.0f ? _roundsInClip - Mathf.Max(1, MaxRoundsInClip * ChargeProgress) : _roundsInClip - 1);

				// Penetration is forced whenever the hit is charged.
				DefaultFire(true, ChargeProgress > 0.0f);
		}
}

/// <summary>
/// Charges while held, zooming the camera and slowing time, then fires one penetrating shot when
/// the sequence ends.
/// </summary>
public class WeaponPenetrating : WeaponBase
{
		private const float _zoomFactor = 2.0f;
		private const float _zoomedTimeScale = 0.25f;
		private const string _scopePrefab = "Battle/SniperScope";
		private SnipeScopeController _scope;

		public WeaponPenetrating(PenetratingWeaponStats stats)
				: base(stats)
		{
		}

		public override void Update(float elapsedTime)
		{
				base.Update(elapsedTime);

				if (_scope == null)
				{
						// The scope is created on the first Update and kept hidden until a charge
						// starts.
						_scope = ((GameObject)GameObject.Instantiate(Resources.Load(_scopePrefab))).GetComponent<SnipeScopeController>();
						_scope.gameObject.SetActive(false);
				}

				// While charging, each tick re-zooms toward the pointer, moves the scope there and
				// applies the slowdown.
				if (ChargeProgress > 0.0f)
				{
						tk2dCamera cam = GameController.MainCamera.GetComponent<tk2dCamera>();
						Vector3 zoomPosition = GameController.GUICamera.ScreenToWorldPoint(Input.mousePosition);
						GameController.Instance.SetZoom(zoomPosition / _zoomFactor, _zoomFactor, 0.1f);
						_scope.gameObject.SetActive(true);
						_scope.transform.position = zoomPosition;
						_scope.Setup(_zoomFactor, cam.ZoomFactor);
						GameController.Instance.SetSlowdown(_zoomedTimeScale);
				}
				else
				{
						_scope.gameObject.SetActive(false);
				}
		}

		public override void UseWeapon(Vector2 inputPosition, float holdTime)
		{
				_lastHoldFrame = Time.frameCount;
				_chargePoint = inputPosition;

				if (BriraVel.Utility.Approximately(holdTime, 0))
						CurrentCooldown = 0;

				// The base OnFiringStart ignores repeat calls, so holding does not restart the
				// charge.
				if (RoundsInClip > 0 || GameController.Instance.UnlimitedAmmo)
						OnFiringStart();
		}

		protected override void OnFiringEnd()
		{
				// Spends a round through UseRound, then fires with the large puff and PENETRATE
				// damage.
				UseRound();

				DefaultFire(false, false, "FX/PuffEffectLarge", DamageType.PENETRATE);

				base.OnFiringEnd();
		}
}
