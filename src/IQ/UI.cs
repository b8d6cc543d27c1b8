namespace IQ.UI
{
    // Named only in a using line (BriraVelIQConfigModel.cs); it holds no types.
}
