namespace IQ.JSON
{
    /// <summary>
    /// The session the server opened: the salt that signs later calls, the current weekly round,
    /// seconds until it ends, and whether the account was just created.
    /// </summary>
    public class IQAuthResponse : IQData
    {
        public string salt;
        public int round_id;
        public int weekly_reset_in;
        public bool created;
    }
}
