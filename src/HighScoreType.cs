/// <summary>
/// The score lists a player can view; the name is also the list's localization key.
/// </summary>
public enum HighScoreType
{
	FRIENDS,
	CITY,
	COUNTRY,
	WORLD
}
