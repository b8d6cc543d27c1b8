using IQ;

namespace VELRATO
{
	/// <summary>
	/// Takes the game commands the socket of IQFrontAServ brings (e.g. "statuschange"), set with
	/// IQFrontAServ.SetActionController. It is called on the socket's receiving thread, so a
	/// subclass queues its work on the main thread.
	/// </summary>
	public class AServActionController
	{
		public virtual void DataReceived (AServData aData)
		{
			NDF.Debug.LogWarning ("No action handler for " + aData.cmd, NDF.Debug.cat.NETWORK);
		}
	}
}
