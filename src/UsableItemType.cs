/// <summary>
/// The boosters a player can equip and use in battle. The values run from 0 without gaps, since
/// arrays are sized by the value count and indexed by value; NONE is an empty slot.
/// </summary>
public enum UsableItemType
{
	NONE = 0,
	SCYTHE_WHEEL = 1,
	WRECKING_BALL = 2,
	EXPLOSIVE_BARREL = 3
}
