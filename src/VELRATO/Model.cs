/*
 * Base model that keeps its IQFront, exposed as VELRATO; Reset is an empty hook for subclasses.
 */
using IQ;

namespace VELRATO
{
    public class Model
    {
        IQFront _iq;

        public Model(IQFront aIQ)
        {
            _iq = aIQ;
        }

        public IQFront VELRATO
        {
            get{ return _iq; }
        }

        public virtual void Reset() { }

    }
}
