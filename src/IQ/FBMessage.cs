/*
 * Pairs an API path with the response data parsed for it.
 */
namespace IQ
{
	public class FBMessage
	{
		public string path;
		public FBData data;

		public FBMessage(string aPath, FBData aData)
		{
			path = aPath;
			data = aData;
		}
	}
}
