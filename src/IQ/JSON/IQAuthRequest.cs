namespace IQ.JSON
{
    public class IQAuthRequest : IQData
    {
        /// <summary>
        /// True when renewing a session rather than signing in.
        /// </summary>
        public bool refresh;
    }
}
