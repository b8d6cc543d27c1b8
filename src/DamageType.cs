/// <summary>
/// What kind of hit a damage is, passed to every hurt handler.
/// </summary>
public enum DamageType
{
	NONE,
	NORMAL,
	PIERCE,
	PENETRATE,
	BLUNT,
	FIRE,
	GAS,
	EXPLOSION,
	GOD
}
