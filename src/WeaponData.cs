/// <summary>
/// Weapon stats parsed from the Weapons/ files, one array per weapon category. Damage, reload and
/// rounds are lists of upgrade steps, each pairing a price with a value.
/// </summary>
public class WeaponProperty
{
	public int		Price;
	public float	Value;
}

public class WeaponData
{
	public int			Price;

	/// <summary>
	/// Damage, Reload and Rounds each start as one zeroed step, so they are not null when the JSON
	/// leaves them out.
	/// </summary>
	public WeaponProperty[] Damage	= new WeaponProperty[]{ new WeaponProperty() };

	public EaseType		DamageEaser;

	public WeaponProperty[] Reload	= new WeaponProperty[]{ new WeaponProperty() };

	public WeaponProperty[] Rounds	= new WeaponProperty[]{ new WeaponProperty() };

	public int			RoundsPerClip;
	public int			RoundsPerSecond;
	public float		PenetrationRatio;
	public float		AffectRadius;
	public float		SpreadRadius;
	public EaseType		SpreadEaser;
	public float		SpreadTime;
	public float		SpreadDelay;
	public float		ChargeDelay;
	public float		ChargeTime;
	public float		ChargeRadius;
	public float		ChargeModifier;
	public float		KickForce;
	public float		CritRating;
	public bool			PuffEffectDisabled;

	public string		FireEffect;
	public string		SoundEffect;
	public string		HitSoundEffect;
}
