/*
 * A ServerController with no behaviour beyond the base constructor call.
 */
namespace IQ
{
    public class IQAwardLevelController : ServerController
    {
        public IQAwardLevelController(IQFront aIQ) : base(aIQ) { }
    }
}
