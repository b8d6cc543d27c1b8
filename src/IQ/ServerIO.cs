namespace IQ
{
    /// <summary>
    /// The transport a front sends its messages through.
    /// </summary>
    public interface ServerIO
    {
        bool IsOnline { get; }

        void MakeRequest(Message aMessage);

        void CloseConnection();
    }
}
