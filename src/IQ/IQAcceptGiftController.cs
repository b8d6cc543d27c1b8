/*
 * A ServerController that adds nothing beyond passing the IQFront to its base.
 */
namespace IQ
{
    public class IQAcceptGiftController : ServerController
    {
        public IQAcceptGiftController(IQFront aIQ) : base(aIQ) { }
    }
}
