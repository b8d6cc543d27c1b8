/*
 * Declares the data type for this game's configuration response, with no members.
 */
namespace IQ.JSON
{
	public class BriraVelConfigResponse : IQData, IConfigResponse
	{
	}
}
