namespace IQ
{
    /// <summary>
    /// Base of the IQ models: keeps the owning front and lets it clear the model.
    /// </summary>
    public class Model
    {
        private IQFront _iq;

        public Model(IQFront aIQ)
        {
            _iq = aIQ;
        }

        public IQFront IQ
        {
            get { return _iq; }
        }

        public virtual void Reset() { }
    }
}
