namespace IQ.JSON
{
    /// <summary>
    /// The server leaves key out when it only confirms a save.
    /// </summary>
    public class IQDataResponse : IQData
    {
        public string key;
        public string value;
    }
}
