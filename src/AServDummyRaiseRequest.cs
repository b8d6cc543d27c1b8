public class AServDummyRaiseRequest : VELRATO.AServData
{
	public int amount;

	/// <summary>
	/// Sets the command name "raise" on every instance of this message.
	/// </summary>
	public AServDummyRaiseRequest ()
	{
		cmd = "raise";
	}
}
