/// <summary>
/// The player's weapons. The values index the weapon controller's array, slot 0 staying empty.
/// </summary>
public enum WeaponType
{
	NONE = 0,
	MELEE = 1,
	AUTOMATIC = 2,
	PENETRATING = 3,
	EXPLOSIVE = 4
}
