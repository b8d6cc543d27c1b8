/*
 * Graph error payload; IsError depends on the nested error object, not error_message.
 */
namespace IQ
{
	public class FBErrorResponse : FBData
	{
		public ErrorInfo error;

		public override bool IsError
		{
			get { return error != null; }
		}
	
		public class ErrorInfo
		{
			public int code;
			public string message;
			public string type;
		}
		
		public FBErrorResponse() {}
	}
}
