/// <summary>
/// Server response data whose command is "statuschange" and carries the new status string.
/// </summary>
public class AServDummyStatusChangeResponse : IQ.AServData {
	public string newstatus;

	public AServDummyStatusChangeResponse ()
	{
		cmd = "statuschange";
	}
}
