/*
 * Logs, then returns the single shared FacebookManager through FacebookManager.Create.
 */
using NDF;

namespace IQ
{
	public static class FacebookManagerFactory
	{
		public static IFacebookManager Create(IQFront aIQ)
		{
			Debug.Log("-- Creating Facebook official --", Debug.cat.FACEBOOK);
			return FacebookManager.Create(aIQ);
		}
	}
}
