/*
 * A ServerController whose only member hands the IQFront to the base.
 */
namespace IQ
{
    public class IQAwardAchievementController : ServerController
    {
        public IQAwardAchievementController(IQFront aIQ) : base(aIQ) { }
    }
}
