namespace IQ
{
    /// <summary>
    /// Marker for the game's own config reply type.
    /// </summary>
    public interface IConfigResponse
    {
    }
}
