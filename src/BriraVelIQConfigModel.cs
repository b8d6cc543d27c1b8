using IQ;
using IQ.UI;
using IQ.JSON;

/// <summary>
/// Holds the latest backend config and notifies listeners when it is replaced.
/// </summary>
public class BriraVelIQConfigModel : Model, IConfigModel
{
	public delegate void ChangedDelegate();
	public event ChangedDelegate ChangedEvent;
	
	public BriraVelConfigResponse ConfigResponse { get; private set; }
	
	public BriraVelIQConfigModel(IQFront aIQ) : base(aIQ)
	{
	}
	
	public void SetData(IConfigResponse configResponse)
	{
		// The cast throws if a different IConfigResponse type is passed.
		ConfigResponse = (BriraVelConfigResponse) configResponse;
		
		// Call ChangedEvent to notify the View of newly updated data
		if (ChangedEvent != null)
			ChangedEvent();
	}
}
