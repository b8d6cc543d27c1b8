/*
 * The AServ "user" controller, which AServResponseController builds with the IQFront it holds.
 */
namespace IQ
{
    public class AServUserController : ServerController
    {
        public AServUserController(IQFront aIQ) : base(aIQ) { }
    }
}
