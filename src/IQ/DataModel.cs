using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// Passes key/value data loaded from the server on to its listeners: both setters raise
    /// ChangedEvent with the values they were given.
    /// </summary>
    public class DataModel : Model
    {
        public delegate void ChangedDelegate(Dictionary<string, string> aValues);
        public event ChangedDelegate ChangedEvent;

        public DataModel(IQFront aIQ) : base(aIQ) { }

        public void SetValue(string aKey, string aValue)
        {
            SetValues(new Dictionary<string, string> { { aKey, aValue } });
        }

        public void SetValues(Dictionary<string, string> aValues)
        {
            if (ChangedEvent != null)
            {
                ChangedEvent(aValues);
            }
        }
    }
}
