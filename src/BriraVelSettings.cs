/// <summary>
/// Timing values for the BriraVel boost mode.
/// </summary>
public class BriraVelSettings
{
    public float Duration;
    public float ActivationTime;
    public float ActivationSpeedupPerHeatLevel;
}
