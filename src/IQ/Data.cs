namespace IQ
{
    /// <summary>
    /// Base of every payload a front sends or receives.
    /// </summary>
    public class Data
    {
        public Data() { }
    }
}
