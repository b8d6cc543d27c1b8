namespace IQ.JSON
{
    /// <summary>
    /// A product used during a scored round.
    /// </summary>
    public class ScoreProductInfo
    {
    }
}
