/*
 * Base for action responses; id is always the constant "-1".
 */
namespace IQ
{	
	public class FBAction : FBData
	{
		public FBAction() {}

		public string id { get { return "-1"; } }
	}
}
