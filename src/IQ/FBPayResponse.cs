/*
 * Payment result fields, with error state inherited from FBData.
 */
namespace IQ
{	
	public class FBPayResponse: FBData
	{
		public string payment_id;
		public float amount;
		public string currency;
		public int quantity;
		public int request_id;
		public string status;
		public string signed_request;
	}
}
