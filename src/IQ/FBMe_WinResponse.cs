/*
 * Win action response; adds nothing to FBAction, so id stays "-1".
 */
namespace IQ
{
	public class FBMe_WinResponse : FBAction
	{
		public FBMe_WinResponse () {}
	}
}
