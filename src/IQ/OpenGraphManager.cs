/*
 * Built from an IQFront; it declares no other members.
 */
namespace IQ
{
    public class OpenGraphManager
    {
        public OpenGraphManager(IQFront aIQ) { }
    }
}
