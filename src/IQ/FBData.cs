/*
 * Base response: counts as an error only when error_message is non-null.
 */
namespace IQ
{
	public class FBData
	{
		public int error_code;
		public string error_message;

		public virtual bool IsError
		{
			get { return error_message != null; }
		}

		public FBData() {}
	}
}
