namespace IQ.UI
{
    // Named only in using lines (BriraVelIQConfigModel.cs, IQFrontAServ.cs); it holds no types.
}
