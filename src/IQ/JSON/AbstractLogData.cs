namespace IQ.JSON
{
    /// <summary>
    /// Base of the details a "log" call carries.
    /// </summary>
    public abstract class AbstractLogData
    {
    }
}
