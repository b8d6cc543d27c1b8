/*
 * Request type with no fields; a config reply is read as Config.GAME_NAME's ConfigResponse type.
 */
namespace IQ.JSON
{
    public class IQConfigRequest : IQData
    {
    }
}
