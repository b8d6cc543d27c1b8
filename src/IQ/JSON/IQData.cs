namespace IQ.JSON
{
    /// <summary>
    /// Base of every IQ request and reply payload.
    /// </summary>
    public class IQData : Data
    {
    }
}
