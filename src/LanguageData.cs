/// <summary>
/// A language the game can show: its id (also the flag sprite's name, lower-cased) and the path
/// of its text file in the data archive.
/// </summary>
public class LanguageData
{
	public string ID;
	public string DataFilePath;
}
