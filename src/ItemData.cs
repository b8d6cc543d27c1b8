/// <summary>
/// Usable item stats from Items.json; unset fields keep these defaults.
/// </summary>
public class ItemData
{
	public int MaxCarryAmount;
	public int Price;

	public float Damage;
	public float Range			= 1;
	public float Duration		= 1;
	public int RechargeTime		= 600;
	public int RechargeAmount	= 1;
}
