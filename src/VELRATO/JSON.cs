namespace VELRATO.JSON
{
    // Named only in using lines (VELRATO/AServ*Response.cs, IQFrontAServ.cs, MyGame/IQExample.cs); it holds no types.
}
