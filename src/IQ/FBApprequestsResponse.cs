/*
 * Request id and recipient ids, plus the inherited error fields.
 */
namespace IQ
{
	public class FBApprequestsResponse : FBData
	{
		public string request;
		public string[] recipients;
		public FBApprequestsResponse () {}
	}
}
