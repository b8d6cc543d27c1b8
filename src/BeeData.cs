/*
 * Plain data classes that hold bee, queen bee, bee weapon and bee ability stats, filled from JSON
 * by the data loader. Fields with initializers keep those values when the JSON leaves them out.
 * QueenBeeData.GetLevel turns a total bee level into an index into its per-level arrays.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueenBeeData
{
	public List<int> LevelRequirements;

	public int[] Health;
	public float[] Speed;
	public float[] Damage;

	public float AmmoScale;
	public float BB_AmmoScaleBase;
	public float BB_AmmoScalePerLevel;

	/// <summary>
	/// Returns the index of the last requirement that is not above totalBeeLevel. FindLastIndex
	/// returns -1 when none qualifies, and Mathf.Max clamps that to 0. Example: requirements [0,
	/// 10, 25] with a total of 12 give 1.
	/// </summary>
	public int GetLevel(int totalBeeLevel)
	{
		return Mathf.Max(0, LevelRequirements.FindLastIndex(x => x <= totalBeeLevel));
	}
}

public class BeeData
{
	public int[] Prices;
	public int[] HoneyProduction;
	public int[] Health;
	public int[] AttackDamage;
	public int[] AttackReload;

	public float BattleHeatChargeTime			= 7.5f;
	public float BattleHeatAdvance				= 2.5f;
	public float BattleHeatDangerZoneSize		= 10f;
	public int BattleHeatLevelLimit				= 4;
	public float BattleHeatAttackSpeedPerLevel  = .25f;
	public float BattleHeatDodgeRange			= 3.5f;
	public float[] BattleHeatHurtModifiers		= new float[]{ 1f, 0.5f, 0.25f, 0.1f, 0f };
	public float BB_HurtModifier;

	public QueenBeeData QueenBee;

	public Dictionary<string, BeeWeaponData>	Weapons;
	public Dictionary<string, BeeAbilityData>	Abilities;
}

public class BeeWeaponData
{
	public int		MaxRounds;
	public float	ReloadTime;
	public float	RoundsPerSecond;
	public float	BB_RoundsPerSecond;
	public float	AngleVariance;
	public float	BB_AngleVariance;
	public float	RangeX;
	public float	RangeY;
	public float	BulletVelocity;
	public float	Damage;
	public float	BB_DamageModifier;
}

public class BeeAbilityData
{
	public int		MaxCharges;
	public float	RechargeTime;
	public float	ManualRechargeModifier;
	public float	Cooldown;
	public float	VelocityX;
	public float	VelocityY;
	public int		Damage;
	public string	ActivationSound;
	public float	Lifetime;
}
