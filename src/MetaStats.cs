/// <summary>
/// Running totals of battles started and currency gained and spent.
/// </summary>
public class MetaStats
{
	public int BattlesStarted;
	public int HoneyGained;
	public int CrystalsGained;
	public int CrystalsSpent;
    public int HoneySpent;
}
