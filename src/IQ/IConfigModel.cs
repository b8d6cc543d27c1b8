/*
 * Lets a model take in the config reply through SetData.
 */
namespace IQ
{
    public interface IConfigModel
    {
        void SetData(IConfigResponse aConfigResponse);
    }
}
