/// <summary>
/// Server request data whose command is set to "raise" and carries an amount.
/// </summary>
public class AServDummyRaiseRequest : IQ.AServData
{
	public int amount;

	public AServDummyRaiseRequest ()
	{
		cmd = "raise";
	}
}
